namespace SOLSAREL.Utils
{
    public static class LocalUIResources
    {
    }
}
