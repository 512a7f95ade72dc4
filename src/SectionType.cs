/// <summary>
/// Speed level, check-point flag and within-level index of one created section.
/// </summary>
public class SectionType
{
    public SpeedType speedType;
    public bool hasCheckPoint;
    //当前这块是第几块
    public int sectionIndex;
}
