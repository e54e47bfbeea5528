namespace GALRERIO.Cad.Tests.Resources
{
    /// <summary>
    ///   A strongly-typed resource class for the STEP test models (StepResource.resx is not in the
    ///   first commit, so looking one up fails as for the other resource classes here).
    /// </summary>
    internal class StepResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GALRERIO.Cad.Tests.Resources.StepResource", typeof(StepResource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static byte[] bend_tech1 => (byte[])ResourceManager.GetObject("bend_tech1");
        
        internal static byte[] S_Bend_AP203 => (byte[])ResourceManager.GetObject("S_Bend_AP203");
        
        internal static byte[] S_Bend_AP214 => (byte[])ResourceManager.GetObject("S_Bend_AP214");
        
        internal static byte[] TubeUnbendTest1 => (byte[])ResourceManager.GetObject("TubeUnbendTest1");
        
        internal static byte[] tube_mode_test => (byte[])ResourceManager.GetObject("tube_mode_test");
    }
}
