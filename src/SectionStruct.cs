/// <summary>
/// One section table row: ids, grouping fields, a use-count priority and a fly flag.
/// </summary>
public class SectionStruct
{
    public int id;
    public int sectionId;
    public int priority;
    public SceneType startSceneType;
    public SceneType endSceneType;
    public SpeedType speedType;
    public bool hasTurnDoor;
    public bool hasCheckPoint;

    public bool isFlySection;
}
