/*
 * One row of the ranks overview, showing a rank's number, icon and localized name. Init stores the
 * rank, fills the row, then calls SetNormal so neighbouring rows alternate by parity; SetCurrent
 * recolors the row's own Image and texts to mark the player's rank, and SetNormal puts the parity
 * colors back.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;

public class RankItem : MonoBehaviour {

    #region exported variables

    public Text rankNumber;
    public Image rankIcon;
    public Text rankName;

    #endregion

    #region private variables

    /// <summary>
    /// Set by Init and read by SetNormal to pick the stripe style, so Init must run before
    /// SetNormal.
    /// </summary>
    private int _rank;

    #endregion

    #region item colors

    static Color _lightBgColor = new Color32(235, 235, 235, 16);
    static Color _lightNumberColor = new Color32(235, 235, 235, 64);
    static Color _lightTextColor = new Color32(235, 235, 235, 255);

    static Color _darkBgColor = new Color32(0, 0, 0, 0);
    static Color _darkNumberColor = new Color32(235, 235, 235, 64);
    static Color _darkTextColor = new Color32(235, 235, 235, 255);

    static Color _currentBgColor = new Color32(0, 170, 61, 255);
    static Color _currentNumberColor = new Color32(41, 40, 39, 64);
    static Color _currentTextColor = new Color32(41, 40, 39, 255);

    #endregion

    public void Init(int rank) {
        _rank = rank;
        rankNumber.text = rank.ToString();
        rankIcon.sprite = Models.con.GetRankSprite(rank);
        rankName.text = Models.i18n.Get("rank_" + rank.ToString());

        SetNormal();
    }

    public void SetCurrent() {
        GetComponent<Image>().color = _currentBgColor;
        rankNumber.color = _currentNumberColor;
        rankName.color = _currentTextColor;
    }

    public void SetNormal() {
        // Odd ranks get the transparent dark style and even ranks the faint light background; for
        // example rank 3 gives 3 % 2 == 1 and is dark, while rank 4 is light.
        if (_rank % 2 == 1) {
            GetComponent<Image>().color = _darkBgColor;
            rankNumber.color = _darkNumberColor;
            rankName.color = _darkTextColor;
        }
        else {
            GetComponent<Image>().color = _lightBgColor;
            rankNumber.color = _lightNumberColor;
            rankName.color = _lightTextColor;
        }
    }

}
