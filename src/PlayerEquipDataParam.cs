using System.Collections.Generic;

/// <summary>
/// Everything PlayerEquipData saves. Nothing is equipped at first.
/// </summary>
public class PlayerEquipDataParam
{
    public int planeId;
    public int wingId;
    /// <summary>
    /// Entry i is plane i + 1.
    /// </summary>
    public List<MachineInfo> planeList = new List<MachineInfo>();
    /// <summary>
    /// Entry i is wing i + 1.
    /// </summary>
    public List<MachineInfo> wingList = new List<MachineInfo>();
}

/// <summary>
/// One plane or wing.
/// </summary>
public class MachineInfo
{
    /// <summary>
    /// -1 until combined, then the star level.
    /// </summary>
    public int level = -1;
    /// <summary>
    /// The clip numbers owned (1-based).
    /// </summary>
    public List<int> clipList = new List<int>();
}
