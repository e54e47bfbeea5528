namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Whatever a serializer hands on to the nodes it loads or stores (shared shapes, tools ...);
    /// the nodes themselves only pass it along.
    /// </summary>
    public interface ISerializeContext
    {
    }
}
