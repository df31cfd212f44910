using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using scene;

/// <summary>
/// An achievement icon whose tap shows its title and stage text.
/// </summary>
public class GroupAchievement : MonoBehaviour
{
    private string _title;
    private string _text;

    public void Init(int acvID, int currentStage = 0)
    {
        var acv = Models.con.achievements[acvID];
        
        // The sprite is set once the resources are loaded; after that the event calls this at
        // once and keeps no handler.
        ResourceHolder.LoadResourceEvent += resources =>
        {
            GetComponent<Image>().sprite = resources.achievementsNamed[acvID];
        };

        _title = acv.GetTitle();
        _text = acv.GetDescription(currentStage);
    }

    public void OnClick()
    {
        Dialog.Show(_title, _text, Models.i18n.Get("close"));
    }
}
