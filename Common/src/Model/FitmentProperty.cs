namespace Common.Model
{
    /// <summary>
    /// The parts of a fitment (a vehicle a part fits) that FitmentDOType reads and sets by name.
    /// </summary>
    public enum FitmentProperty
    {
        Year,
        Make,
        Model,
        Trim,
        Engine,
        FitmentComments
    }
}
