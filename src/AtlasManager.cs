using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out sprites by atlas and sprite name. A sprite is loaded once from
/// Resources/Atlas/&lt;atlas&gt;/&lt;name&gt; and then kept.
/// </summary>
public class AtlasManager : MonoSingletonBase<AtlasManager>
{
    private Dictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();

    public Sprite GetSprite(AtlasType atlasType, string spriteName)
    {
        string path = "Atlas/" + atlasType + "/" + spriteName;
        Sprite sprite;
        if (!spriteDict.TryGetValue(path, out sprite))
        {
            sprite = Resources.Load<Sprite>(path);
            spriteDict.Add(path, sprite);
        }
        return sprite;
    }
}
