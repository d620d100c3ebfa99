/*
 * Loads every Sprite under the Resources folders man and woman, and splits the two name text
 * assets on commas only, filling the arrays that PlayerAI picks from.
 */
using UnityEngine;

public class ResourceLoader : MonoBehaviour {
    public Sprite[] manSprites;
    public Sprite[] womanSprites;
    public TextAsset manNamesTextFile;
    public TextAsset womanNamesTextFile;
    public string[] manNames;
    public string[] womanNames;

    // Use this for initialization
    void Start () {
        manSprites = Resources.LoadAll<Sprite>("man");
        womanSprites = Resources.LoadAll<Sprite>("woman");
        manNames = manNamesTextFile.text.Split(',');
        womanNames = womanNamesTextFile.text.Split(',');
    }
}
