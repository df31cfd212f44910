/*
 * Holds the player's town: buildings, units, defense setup, stored and maximum wares, training
 * points and the queue of running jobs in next. Buildings and queue entries use the shared
 * Models.town, Models.con and Models.i18n instances for queue state, constants and texts, so those
 * must be loaded before these helpers are called. Queue entries are matched by their clazz string,
 * such as "building" or "unitBattle". The upgrade, unit-count and job-cost checks are all derived
 * from that queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using drataVio.models.manager;
using drataVio.core;
using drataVio.models.types;

namespace drataVio.models {
    public sealed class Town : ChangeEventSource<Town> {

        // ==[ CLASSES ]========================================================

        public sealed class Building {

            public string type;
            public int level;
            public int upgradeDuration;
            public Ware upgradeCosts;
            public Dictionary<string, int> buildingRequirements;
            public int energy, primaryEffect, nextPrimaryEffect;

            public string GetName() {
                return Models.i18n.Get(String.Format("building.{0}.name", type));
            }

            public Sprite GetIcon() {
                return GetCon().icon;
            }

            public Sprite GetProductionIcon() {
                return GetCon().primaryEffectIcon;
            }

            public string GetPrimaryEffect() {
                // Fills the "&&value&&" placeholder with the effect formatted with group
                // separators, e.g. 12500 as "12,500" in an English culture.
                return Models.i18n.Get(String.Format("building.{0}.effect", type), "value", this.primaryEffect.ToString("N0"));
            }

            public string GetPrimaryEffectGain() {
                // Example: primaryEffect 1200 and nextPrimaryEffect 1500 fill the placeholder with
                // "+300".
                return Models.i18n.Get(String.Format("building.{0}.effectGain", type), "value", String.Format("+{0:N0}", this.nextPrimaryEffect - this.primaryEffect));
            }

            public string GetDescription() {
                return Models.i18n.Get(String.Format("building.{0}.info", type));
            }

            public NextEntry GetNext() {
                // A building has an upgrade running exactly when the queue holds a "building"
                // entry of its type; otherwise this is null.
                return Models.town.GetNextBuilding(this.type);
            }

            public Constants.Building GetCon() {
                // The indexer requires the type to be a key in the constants' buildings
                // dictionary.
                return Models.con.buildings[this.type];
            }

        }

        public sealed class NextEntry {
            public int nextID;
            public string clazz;
            public string type;
            public int num, total, completed;
            public DateTime dtStart, dtEnd;

            public int GetCompletionCoins() {
                // Remaining time on the server clock; BuyAndStart turns it into the coin price.
                double seconds = (this.dtEnd - App.ServerNow).TotalSeconds;
                return BuyAndStart.GetCoinsForTime(seconds);
            }

            public int GetNumLeft() {
                return this.num - this.completed;
            }

            [OnDeserialized]
            void OnDeserialized(StreamingContext ctx) {
                // Only battle unit entries get their completed count updated after
                // deserialization.
                if (clazz == "unitBattle") {
                    NextModelManager.UpdateCompleted(this);
                }
            }
        }

        public class UnitTraining {
            [JsonConstructor]
            public UnitTraining(int power, int health, int medEvac) {
                this.power = power;
                this.health = health;
                this.medEvac = medEvac;
            }

            public UnitTraining(UnitTraining ut) : this(ut.power, ut.health, ut.medEvac) {}

            [JsonIgnore]
            public int total { get { return power + health + medEvac; } }
            public int power, health, medEvac;


            public UnitTraining Clone() {
                return new UnitTraining(this);
            }

            /// <summary>
            /// An overload, not an override of object.Equals, so it applies only when the argument
            /// is typed as UnitTraining.
            /// </summary>
            public bool Equals(UnitTraining t) {
                if (t == null) return false;

                return this.power == t.power && this.health == t.health && this.medEvac == t.medEvac;
            }
        }


        // ==[ FIELDS ]=========================================================

        public int townID;
        public Dictionary<string, Building> buildings;
        public Dictionary<string, int> units;
        public Dictionary<string, int> defensePositions;
        public List<string> defenseBoosters;
        public Dictionary<string, int> recruitableUnits;
        public Dictionary<int, NextEntry> next;
        public Ware wares, maxWares;
        public Dictionary<string, double> maxProduction;
        public Dictionary<string, UnitTraining> training;


        // ==[ METHODS ]========================================================

        public Town() {}

        // <<Models>>
        public override Models.Types type { get { return Models.Types.town; } }

        public Dictionary<string, int> GetUnits() {
            // Add all units built in the barracks
            NextEntry battleNext = GetNext("unitBattle");

            if (battleNext == null) {
                // No battle units currently being built
                return units;
            } else {
                // A copy is adjusted so that the stored units dictionary stays unchanged; without
                // a battle entry the stored dictionary itself is returned.
                var unitsCopy = new Dictionary<string, int>(units);

                if (unitsCopy.ContainsKey(battleNext.type)) {
                    // Example: units {tank: 10} with a queued tank entry of total 5 and completed
                    // 2 gives 10 + 2 − 5 = 7; a type absent from units gets 2 − 5 = −3.
                    unitsCopy[battleNext.type] += battleNext.completed - battleNext.total;
                } else {
                    unitsCopy[battleNext.type] = battleNext.completed - battleNext.total;
                }

                return unitsCopy;
            }
        }


        public float GetEnergyLevel() {
            int production = 0, consumption = 0;

            foreach (Building b in buildings.Values) {
                // Positive energy counts as production and negative energy as consumption; e.g.
                // +80 and −100 give 80/100 = 0.8.
                if (b.energy >= 0) production += b.energy; else consumption -= b.energy;
            }

            // This also covers zero consumption, so the division below never divides by zero.
            if (production >= consumption) return 1f;
            return (float)production / (float)consumption;
        }

        public bool IsStorageFull(string resource) {
            return this.wares[resource] >= this.maxWares[resource];
        }

        public bool MayUpgrade(Building b) {
            if (b.level >= b.GetCon().maxLevel) return false;

            // Check other building requirements
            bool otherRequirementsMet = b.buildingRequirements.All(e => (e.Value <= this.buildings[e.Key].level));

            if (!otherRequirementsMet) return false;

            // Check for upgrade already in progress
            if (b.GetNext() != null) return false;

            return true;
        }

        public bool HasSufficientWaresToUpgrade(Building b) {
            // Compares against the wares of Models.town rather than this instance's.
            return (b.upgradeCosts <= Models.town.wares);
        }

        public bool HasSufficientWares(Ware w) {
            return (w <= wares);
        }

        public int GetJobCoins() {
            // One building job may run at a time, or two with the jobExtra premium item; once at
            // the limit, starting another costs nextJobCoins.
            int maxJobs = 1 + (Models.user.premiumItems.ContainsKey("jobExtra") ? 1 : 0);

            return (GetNextBuildingCount() >= maxJobs) ? Models.con.game.nextJobCoins : 0;
        }

        private NextEntry GetNextBuilding(string type) {
            return this.next.Values.FirstOrDefault(n => n.clazz == "building" && n.type == type);
        }

        public NextEntry GetNext(string nextClass) {
            return this.next.Values.FirstOrDefault(n => n.clazz == nextClass);
        }

        private int GetNextBuildingCount() {
            return this.next.Values.Count(n => n.clazz == "building");
        }



        // ==[ TRAINING ]=======================================================

        public int trainingPointsTotal { get { return Models.town.buildings["training"].primaryEffect; } }

        public bool HasTrainingPointsSpent() {
            return this.training.Values.Any(v => v.total > 0);
        }

        public int trainingPointsSpent {
            get { return this.training.Values.Sum(v => v.total); }
        }

        /// <summary>
        /// Points from the training building's primary effect, minus those assigned across all unit
        /// types' power, health and medEvac.
        /// </summary>
        public int trainingPointsFree {
            get { return trainingPointsTotal - trainingPointsSpent; }
        }

    }
}
