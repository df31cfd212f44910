/*
 * Action "modifyUser" that sends one setting name as "field" together with its new value.
 */
namespace drataVio.core.actions
{
    public sealed class ModifyUser : AbstractUpdate<DefaultResult>
    {
        public ModifyUser(string param, string value)
            : base("modifyUser")
        {
            AddField("field", param);
            AddField("value", value);
        }
    }
}
