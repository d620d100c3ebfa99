using UnityEngine;

public class SpriteLibrary : MonoBehaviour
{
    // Indexed by PlayerProfile.PlayerAvatar.
    public Sprite[] avatars;
}
