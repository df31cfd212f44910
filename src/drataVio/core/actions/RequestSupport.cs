/*
 * Action "requestSupport" carrying the four support-form values. On success, the open window is
 * hidden and a translated ticket-sent dialog is shown.
 */
using prefabs;

namespace drataVio.core.actions
{
    public sealed class RequestSupport : AbstractUpdate<DefaultResult>
    {

        public RequestSupport(string email, string category, string subcategory, string message)
            : base("requestSupport")
        {
            AddField("email", email);
            AddField("message", message);
            AddField("category", category);
            AddField("subcategory", subcategory);
        }

        /// <summary>
        /// Models.i18n is read without a null check, so translations must be loaded by the time the
        /// reply arrives.
        /// </summary>
        protected override void OnSuccess(DefaultResult result)
        {
            Window.Hide(true);
            Dialog.Show(
                drataVio.models.Models.i18n.Get("support.page.ticket.title"),
                drataVio.models.Models.i18n.Get("support.page.ticket.sent")
            );
        }
    }
}
