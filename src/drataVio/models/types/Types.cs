/*
 * Shared game types: achievements and quests that look up their constant data by ID, named user
 * settings mirrored from the user model, and a five-resource amount with comparison and
 * arithmetic. Settings sends changes through a ModifyUser request. It updates its cached value and
 * raises Changed only once a later user model change carries the new setting.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.models.types {
	public class Achievement
	{
	    public int acvID;
	    public int stage;

        public Constants.Achievement GetCon() => Models.con.achievements[this.acvID];

        public static Constants.Achievement GetAcvCon(int acvID) => Models.con.achievements[acvID];
	}

	public class Quest
	{
	    public int questID;
        public int level;

        public Constants.Quest GetCon() => Models.con.quests[this.questID];
	}
}

namespace drataVio.models.types {
public class Settings
{
    /// <summary>
    /// Declared before the setting fields so it exists when their constructors add themselves.
    /// Static fields initialize in declaration order, and moving it below them would make those
    /// constructors fail.
    /// </summary>
    public static readonly Dictionary<string, Settings>   instance = new Dictionary<string, Settings>();
    public static readonly Settings                       MUSIC = new Settings("music");
    public static readonly Settings                       SOUND = new Settings("sound");
    public static readonly Settings                       BUILDING_LEVEL = new Settings("buildingLevel");
    public static readonly Settings                       PUSH_MESSAGES = new Settings("pushMessages");
    public static readonly Settings                       FRIENDLIST = new Settings("friendlist");
    public static readonly Settings                       CHAT_OVERLAY = new Settings("chat");
    public static readonly Settings                       CHAT_GLOBAL = new Settings("chat_global");

    public delegate void SettingChanged(bool isEnabled);

    public event SettingChanged                           Changed;

    readonly string name;
    bool value;

    Settings(string name) {
        this.name = name;
        this.value = false;
        // Every setting subscribes to User.Changed for the program's lifetime and registers under
        // its name. A second setting with the same name would replace the first in instance.
        User.Changed += UserChanged;
        instance[name] = this;
    }

    public override string ToString() {
        return name;
    }

    /// <summary>
    /// Flips the last value seen from the user model, not the value of a pending request.
    /// </summary>
    public void ToogleValue() {
        SetValue(!value);
    }

    public void SetValue(bool value) {
        if (Models.user == null) throw new InvalidOperationException("user model not available");
        // Sends "1" or "0" to the server. value and Changed do not change here; they change in
        // UserChanged after the user model is updated.
        new ModifyUser(name, value ? "1" : "0").Run();
    }

    public bool IsEnabled() {
        return value;
    }

    void UserChanged(object sender, ChangedArgs<User> e) {
        bool value;
        // A missing key leaves value false, so an absent setting reads as disabled.
        Models.user.settings.TryGetValue(name, out value);
        // Changed fires only when the stored value actually differs, not on every user update.
        if (value != this.value) {
            this.value = value;
            if (Changed != null) Changed(this.value);
        }
    }
}
}

namespace drataVio.models.types
{
    public sealed class Ware
    {
        public int money;
        public int uranium;
        public int gold;
        public int oil;
        public int cobalt;

        /// <summary>
        /// Parameter order is money, uranium, gold, oil, cobalt; the copy, scaling and subtraction
        /// code passes arguments in that order.
        /// </summary>
        [JsonConstructor]
        public Ware(int 
        _money, int _uranium, int _gold, int _oil, int _cobalt) {
            money = _money;
            oil = _oil;
            cobalt = _cobalt;
            gold = _gold;
            uranium = _uranium;
        }

        public Ware(Ware w) : this(w.money, w.uranium, w.gold, w.oil, w.cobalt) { }

        /// <summary>
        /// Money only, e.g. the price of a decoration ware.
        /// </summary>
        public Ware(int money) : this(money, 0, 0, 0, 0) { }

        public override bool Equals(object o) {
            Ware w = o as Ware;
            return w != null &&
                   w.money == this.money &&
                   w.oil == this.oil &&
                   w.cobalt == this.cobalt &&
                   w.gold == this.gold &&
                   w.uranium == this.uranium;
        }

    // XXX: because we override Equals, we need to override GetHashCode
    public override int GetHashCode()
    {
        return 0;
    }

        /// <summary>
        /// Maps a resource name to its field; any other name throws ArgumentException.
        /// </summary>
        public int this[string res] {
            get {
                switch (res) {
                    case "money": return this.money;
                    case "uranium": return this.uranium;
                    case "gold": return this.gold;
                    case "oil": return this.oil;
                    case "cobalt": return this.cobalt;
                    default: throw new ArgumentException("resource type " + res + " invalid");
                }
            }
        }


        /// <summary>
        /// Compares all five resources, so the order is only partial. Money 5 and oil 0 against
        /// money 0 and oil 5 makes both &lt;= and &gt;= false.
        /// </summary>
        public static bool operator <= (Ware w1, Ware w2) {
            return w1.money <= w2.money && w1.oil <= w2.oil && w1.cobalt <= w2.cobalt && w1.gold <= w2.gold
                && w1.uranium <= w2.uranium;
        }

        public static bool operator >= (Ware w1, Ware w2) {
            return w1.money >= w2.money && w1.oil >= w2.oil && w1.cobalt >= w2.cobalt && w1.gold >= w2.gold
                && w1.uranium >= w2.uranium;
        }

        public static Ware operator * (Ware w1, int scalar) {
            // Multiplies every resource; for example, money 10 and oil 3 times 2 give 20 and 6.
            return new Ware(w1.money * scalar, w1.uranium * scalar, w1.gold * scalar, w1.oil * scalar, w1.cobalt * scalar);
        }

        public static Ware operator - (Ware w1, Ware w2) {
            // Subtracts each resource separately; nothing clamps the results, so they may be
            // negative.
            return new Ware(w1.money - w2.money, w1.uranium - w2.uranium, w1.gold - w2.gold, w1.oil - w2.oil, w1.cobalt - w2.cobalt);
        }
    }
}
