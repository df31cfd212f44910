/*
 * Action "reportClientError" that turns every log entry into its own field, named by the entry's
 * key; an empty dictionary adds none.
 */
using System;
using System.Collections.Generic;
using drataVio.tutorial;

namespace drataVio.core.actions
{
    public sealed class ReportClientError : AbstractUpdate<DefaultResult>
    {

        public ReportClientError(Dictionary<String, String> log) 
            : base("reportClientError")
        {
            foreach (var entry in log)
                AddField(entry.Key, entry.Value);
        }
    }
}
