/*
 * Tracks the live count of one unit type in a battle party and reports changes. Every assignment
 * to amount raises AmountChanged with the old and new values. ApplyDamage lowers amount and then
 * raises DamageEvent with the damage source.
 */
using System;
using drataVio.models;

namespace battle
{
    public class BattleUnitModel
    {
        public class BattleUnitModelAmountEvent : EventArgs
        {
            public BattleUnitModelAmountEvent(int oldAmount, int newAmount)
            {
                this.oldAmount = oldAmount;
                this.newAmount = newAmount;
            }

            public int oldAmount { get; private set; }
            public int newAmount { get; private set; }

            /// <summary>
            /// Positive for losses: a change from 40 to 35 gives 5.
            /// </summary>
            public int GetDelta()
            {
                return oldAmount - newAmount;
            }
        }

        public delegate void ApplyDamageDelegate(Constants.Unit origin, int damage);

        public BattleUnitModel(BattlePartyType partyType, string type, int amount)
        {
            this.partyType = partyType;
            this.type = type;
            this.amount = amount;
            this.startAmount = amount;
        }

        public BattlePartyType partyType { get; private set; }
        public string type { get; private set; }

        int _amount;
        public int amount
        {
            get
            {
                return _amount;
            }
            set
            {
                // The event fires on every set, even when the value is unchanged, which gives a
                // delta of 0.
                int oldAmount = _amount;

                _amount = value;
                if (AmountChanged != null)
                {
                    AmountChanged(this, new BattleUnitModelAmountEvent(oldAmount, _amount));
                }
            }
        }
        public int startAmount { get; private set; }

        public event EventHandler<BattleUnitModelAmountEvent> AmountChanged;
        public event ApplyDamageDelegate DamageEvent;

        public void ApplyDamage(Constants.Unit origin, int damage)
        {
            // The setter raises AmountChanged before DamageEvent runs; nothing here keeps amount
            // at or above zero.
            amount -= damage;

            if (DamageEvent != null)
            {
                DamageEvent(origin, damage);
            }
        }
    }
}
