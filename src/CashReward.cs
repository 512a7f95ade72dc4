/*
 * Serializable data holder for one reward: its PropType, name, count, icon and title strings.
 */
using System;

[Serializable]
public class CashReward
{
    public PropType propType;
    public string name;
    public int count;
    public string iconName;
    public string titleName;
}
