/*
 * Holds an alert's message and MudBlazor severity, both set by the constructor, plus a list of
 * buttons.
 */
using MudBlazor;
using System.Collections.Generic;

namespace Welletec.GARVANEX.Console.Components
{
    public class EndpointAlert
    {
        public string Text { get; set; }
        public Severity Severity { get; set; }
        /// <summary>
        /// Starts empty, so callers can add ALERT_BUTTON entries without a null check.
        /// </summary>
        public List<ALERT_BUTTON> AlertButtons { get; set; } = [];

        public EndpointAlert(string text, Severity severity)
        {
            Text = text;
            Severity = severity;
        }
    }
}
