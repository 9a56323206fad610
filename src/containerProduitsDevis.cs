/// <summary>
/// Empty class with no fields or methods, so instances hold no data.
/// </summary>
public class containerProduitsDevis
{
}
