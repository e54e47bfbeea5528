namespace SOLSAREL.Models
{
    /// <summary>
    /// Container for the tube parts of a tube CAM job.
    /// </summary>
    public class TubeCamItems : CamItems<TubeCamItem>
    {
        public TubeCamItems() { }
    }
}
