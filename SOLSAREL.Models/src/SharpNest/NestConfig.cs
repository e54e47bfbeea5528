namespace SharpNest
{
    /// <summary>
    /// Settings of one nesting run. Distances are in world units, MutationRate is the chance in
    /// percent that a gene (order or rotation) mutates, Rotations is how many angles in 360 degrees
    /// a part may take. The weight factors weigh a candidate position: the bounding rectangle of
    /// all parts on the sheet (area, width, height, each relative to the sheet) and the part's own
    /// x and y (relative to the sheet size).
    /// </summary>
    public class NestConfig
    {
        public double Spacing { get; set; } = 0;
        public int Rotations { get; set; } = 4;
        public bool UseHoles { get; set; }
        public bool SearchEdges { get; set; }
        public int MutationRate { get; set; } = 10;
        public int PopulationSize { get; set; } = 10;
        public double ArcTolerance { get; set; } = 0.3;
        public double SmallDistance { get; set; } = 0.1;
        public double SmallArea { get; set; } = 0.1;
        public double WeightFactorArea { get; set; } = 3.0;
        public double WeightFactorWidth { get; set; } = 1.0;
        public double WeightFactorHeight { get; set; } = 3.0;
        public double WeightFactorX { get; set; } = 0.01;
        public double WeightFactorY { get; set; } = 0.03;
    }
}
