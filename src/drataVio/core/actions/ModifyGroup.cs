/*
 * Action "modifyGroup" that changes one group setting, sending the setting's name as "field" with
 * its new value.
 */
namespace drataVio.core.actions
{
    public sealed class ModifyGroup : AbstractUpdate<DefaultResult>
    {
        public ModifyGroup(string param, string value)
            : base("modifyGroup")
        {
            AddField("field", param);
            AddField("value", value);
        }
    }
}
