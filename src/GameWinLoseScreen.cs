using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The texts and avatar are filled by Game.handleGameFinished; btnClose shows once counting ends.
/// </summary>
public class GameWinLoseScreen : MonoBehaviour
{
    public GameObject btnClose;
    public Image playerAvatar;
    public Text txtPlayerName;
    public Text txtRate;
    public Text txtTotalCash;
    public Text txtWinLoseCash;
}
