using UnityEngine;

public class TaskDataParam
{
    public int taskCount = 0;
    /// <summary>
    /// The task id starts at 1 and the count at 0, matching FinishAll's comparison.
    /// </summary>
    public int taskId = 1;
}
