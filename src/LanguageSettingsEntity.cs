/*
 * Shows a language picker with a country flag and keeps the choice in PlayerPrefs under
 * "languageIndex". Picking a different language opens a yes/no dialog. Yes stores the sprite name
 * and index, then reloads the game. No, or any dialog sliding out while the list shows an unsaved
 * choice, puts the list back to the stored index.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.models;
using scene;

public class LanguageSettingsEntity : MonoBehaviour
{
    public Image countryFlag;
    public ListBox languageOptions;
    public Text label;

    void Awake()
    {
        label.text = Models.i18n.Get("settings.language.label");
        // PlayerPrefs.GetInt returns 0 for a missing key, so on first run index 0 is selected.
        languageOptions.SetValue(PlayerPrefs.GetInt("languageIndex"));
        countryFlag.sprite = languageOptions.valueSprite;

        // The handler is assigned after the initial SetValue, so restoring the saved value during
        // Awake cannot open the confirmation dialog.
        languageOptions.onValueChanged = OnSelectLanguage;
    }

    void OnEnable()
    {
        Dialog.OnSlideOut += OnDialogSlideOut;
    }

    void OnDisable()
    {
        Dialog.OnSlideOut -= OnDialogSlideOut;
    }

    /// <summary>
    /// Dialog.OnSlideOut fires for any dialog, not only the one opened here. The index comparison
    /// limits the revert to the case where an unconfirmed choice is still shown.
    /// </summary>
    void OnDialogSlideOut(Dialog dlg)
    {
        if (languageOptions.valueInt != PlayerPrefs.GetInt("languageIndex"))
        {
            ResetLanguage();
        }
    }

    // this gets sent from ListBox
    public void OnSelectLanguage(ListBox listBox)
    {
        // Nothing happens when nothing is selected or when the selection equals the stored index.
        // This also keeps the SetValue in ResetLanguage from reopening the dialog if it raises
        // this callback.
        if (languageOptions.GetSelectedIndex() == -1 ||
            listBox.valueInt == PlayerPrefs.GetInt("languageIndex"))
        {
            return;
        }

        Dialog.Show(
            Models.i18n.Get("settings.language.change.title"),
            Models.i18n.Get("settings.language.change.text"),
            Models.i18n.Get("yes"),
            dlg =>
            {
                ChangeLanguage();
                dlg.SlideOut();
            },
            Models.i18n.Get("no"),
            dlg =>
            {
                ResetLanguage();
                dlg.SlideOut();
            }
        );
    }

    void ChangeLanguage()
    {
        countryFlag.sprite = languageOptions.valueSprite;

        // Both keys are written before the reload is triggered, so the reloaded game sees the new
        // language.
        PlayerPrefs.SetString("language", languageOptions.valueSprite.name);
        PlayerPrefs.SetInt("languageIndex", languageOptions.valueInt);

        GameController.instance.Reload();
    }

    void ResetLanguage()
    {
        languageOptions.SetValue(PlayerPrefs.GetInt("languageIndex"));
    }
}
