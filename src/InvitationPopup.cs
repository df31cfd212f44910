/*
 * Sends game invitations through three channels: Facebook app requests, a mailto link and a
 * WhatsApp URL. Each message is localized text that carries the player's name or the store URL
 * from the shared models. Start wires the buttons and shows the WhatsApp button only when the
 * device model contains "iPhone". On other devices that button is hidden and gets no listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;

using drataVio.models;


public class InvitationPopup : MonoBehaviour
{
    public Button _btnMail;
    public Button _btnFacebook;
    public Button _btnWhatsApp;


    private void Start()
    {
        _btnMail.onClick.AddListener(SendMailInvitation);
        _btnFacebook.onClick.AddListener(SendFacebookInvitation);

        // This is a substring test on the reported model string, so any model name containing
        // "iPhone" qualifies.
        if (SystemInfo.deviceModel.Contains("iPhone"))
        {
            _btnWhatsApp.onClick.AddListener(SendWhatsAppInvitation);
            _btnWhatsApp.gameObject.SetActive(true);
        }
        else
        {
            _btnWhatsApp.gameObject.SetActive(false);
        }
    }


    public void SendFacebookInvitation()
    {
        // Without a Facebook login no request is sent, and an error dialog is shown instead.
        if (FB.IsLoggedIn)
        {
            var text = Models.i18n.Get("friends.inviteFacebookText",
                "name", Models.user.name,
                "storeUrl", Models.con.game.storeUrl);
            var title = Models.i18n.Get("friends.inviteFacebookTitle");

            FB.AppRequest(
                text,
                null,
                null,
                null,
                null,
                string.Empty,
                title,
                null
            );
        }
        else
        {
            Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("friends.errFbNotLoggedIn"));
        }
    }


    public void SendMailInvitation()
    {
        var title = Models.i18n.Get("friends.inviteMailTitle");
        var text = Models.i18n.Get("friends.inviteMailTextStandalone",
            "name", Models.user.name,
            "storeUrl", Models.con.game.storeUrl);

        // Subject and body are escaped because they go into the query of the mailto link.
        Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(title) + "&body=" + Uri.EscapeDataString(text));
    }


    private void SendWhatsAppInvitation()
    {
        // The text is URL-escaped before it is appended as the query value of the whatsapp scheme
        // link.
        var text = WWW.EscapeURL(Models.i18n.Get("friends.inviteWhatsAppText",
            "storeUrl", Models.con.game.storeUrl));
        Application.OpenURL("whatsapp://send?text=" + text);
    }
}
