/*
 * Holds the localized text table and turns keys into display strings, caching the table in a file
 * named per language and app version. Reading and saving both build the file name from the current
 * locale's two-letter code, so a table saved under one locale is found again only under that
 * locale. Get wraps TryGet and turns a missing key into "#" plus the key, so gaps show on screen
 * instead of coming back as null.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using drataVio.core;
using drataVio.models.profiles;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.models {
    public sealed class Localization : ChangeEventSource<Localization> {

        // ==[ FIELDS ]=========================================================

        public Dictionary<string, string> texts = new Dictionary<string, string>();

        public Localization() {}


        // ==[ METHODS ]========================================================

        static readonly string SERIALIZATION_FILE = "i18n_{0}-" + App.APP_VERSION + ".data";
        /// <summary>
        /// Wildcard that matches the cache file of any language and version; it is handed to
        /// SaveOne together with the current file name.
        /// </summary>
        static readonly string ALL_SERIALIZATION_FILES = "i18n*.data";

        public override Models.Types type { get { return Models.Types.i18n; } }

        public static Localization TryReadFromFile() {
            string filename = String.Format(SERIALIZATION_FILE, App.Locale.TwoLetterISOLanguageName);
            Localization loc = new FileSerializer<Localization>().Load(filename);

            // A failed or missing load gives an empty table, never null.
            return (loc == null) ? new Localization() : loc;
        }

        public void SaveToFile() {
            string filename = String.Format(SERIALIZATION_FILE, App.Locale.TwoLetterISOLanguageName);
            new FileSerializer<Localization>().SaveOne(filename, ALL_SERIALIZATION_FILES, this);
        }

        public string Get(string key) {
            return TryGet(key) ?? ("#" + key);
        }

        public string Get(string key, params object[] args) {
            return TryGet(key, args) ?? ("#" + key);
        }

        public string TryGet(string key) {
            string text;

            return texts.TryGetValue(key, out text) ? text : null;
        }

        public string TryGet(string key, params object[] args) {
            string text;

            if (!texts.TryGetValue(key, out text)) {
                return null;
            }

            // Next statement will throw an IndexOutOfRangeException for odd parity args
            if ((args.Length & 1) == 1) {
                Debug.LogError("Get(" + key + ") w/ invalid args = " + JsonConvert.SerializeObject(args));
                return "#ERROR#" + key;
            }

            var builder = new System.Text.StringBuilder(text);

            // Arguments come in name/value pairs: text "Cost: &&value&&" with ("value", 5) becomes
            // "Cost: 5", and every occurrence of a placeholder is replaced.
            for (int i = 0, count = args.Length; i < count; i += 2) {
                // Type (and NULL) check
                if (!(args[i] is String) || args[i + 1] == null) {
                    Debug.LogError("Get(" + key + ") w/ invalid args = " + JsonConvert.SerializeObject(args));
                    return "#ERROR#" + key;
                }

                builder.Replace("&&" + args[i] + "&&", args[i + 1].ToString());
            }

            return builder.ToString();
        }

    }

}
