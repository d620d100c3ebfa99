public enum Gender
{
    /// <summary>
    /// male has value 0, so a default Gender is male.
    /// </summary>
    male,
    female
}
