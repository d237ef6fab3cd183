/// <summary>
/// Grade levels: None, then eight tiers produced from score bands.
/// </summary>
public class IAREnum
{
    public enum Grade
    {
        None,
        Grade1,
        Grade2,
        Grade3,
        Grade4,
        Grade5,
        Grade6,
        Grade7,
        Grade8
    }
}
