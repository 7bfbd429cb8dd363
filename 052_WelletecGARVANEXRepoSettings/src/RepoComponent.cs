/*
 * Represents one selectable component or architecture, with key, display value, description, order
 * index and flags. Recovered is set to the opposite of Enabled at construction, so items created
 * as not offered by the server are flagged.
 */
using System.Text.Json;
using System;
using System.Text.Json.Serialization;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.RepoSettings
{
    public class RepoComponent
    {
        public string Key { get; set; } = "";
        public string Value { get; set; } = "";
        public string Desc { get; set; } = "";

        public RepoComponent(string key, string value, int idx = 0, string desc = "", bool enabled = false, bool selected = false)
        {
            Key = key;
            Value = value;
            Desc = desc;
            Enabled = enabled;
            Selected = selected;
            Index = idx;
            Recovered = !enabled;
        }
        public int Index { get; set; }
        public bool Enabled { get; set; }
        public bool Recovered { get; set; }
        public bool Selected { get; set; }
        /// <summary>
        /// Rebuilds through the constructor, so Recovered is recomputed from Enabled rather than
        /// copied.
        /// </summary>
        public RepoComponent Copy()
        {
            return new RepoComponent(this.Key, this.Value, this.Index, Desc, this.Enabled, this.Selected);
        }
    }
}
