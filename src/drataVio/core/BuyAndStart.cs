using System;
using drataVio.models;
using drataVio.models.types;

namespace drataVio.core
{
    /// <summary>
    /// Prices missing money or waiting time in coins, at 12 coins per hour.
    /// </summary>
    public static class BuyAndStart
    {
        private const double COINS_PER_HOUR = 12;
        private const double COINS_PER_SECOND = COINS_PER_HOUR / 3600;

        /// <summary>
        /// Gets the cost in coins to gather the required resources.
        /// Performs all the necessary checks.
        /// </summary>
        /// <param name="required"></param>
        /// <returns></returns>
        public static int GetCoinsForCost(Ware required)
        {
            // Only money can be bought. Any other ware in required throws.
            if (required.uranium != 0 || required.gold != 0 || required.oil != 0 || required.cobalt != 0)
                throw new ArgumentException("required = " + required);
            return GetCoinsForMoney(required.money);
        }

        /// <summary>
        /// Gets the cost in coins to gather the required money.
        /// Performs all the necessary checks.
        /// </summary>
        /// <param name="required"></param>
        /// <returns></returns>
        public static int GetCoinsForMoney(int required)
        {
            var wares = Models.town.wares;
            if (required <= wares.money) return 0;
            var moneyNeeded = (required - wares.money);
            // For example, 5000 money short at 2000 per hour is 2.5 hours, which is 30 coins.
            // Ceiling charges a started coin in full.
            var hoursNeeded = moneyNeeded / GetMoneyPerHour();
            return (int) Math.Ceiling(hoursNeeded * COINS_PER_HOUR);
        }

        /// <summary>
        /// Gets the supposed money per hour.
        /// Minimum value is 2000.
        /// 
        /// Follows production math instead of base production because users still see money added even at fullship.
        /// </summary>
        /// <returns></returns>
        public static double GetMoneyPerHour()
        {
            var maxProduction = Models.town.maxProduction;
            // Each ware's maximum production is valued at its average trade price. All five keys
            // must exist in both dictionaries.
            var moneyProduction = maxProduction["money"];
            moneyProduction += maxProduction["uranium"] * Models.con.tradeWares["uranium"].average;
            moneyProduction += maxProduction["gold"] * Models.con.tradeWares["gold"].average;
            moneyProduction += maxProduction["oil"] * Models.con.tradeWares["oil"].average;
            moneyProduction += maxProduction["cobalt"] * Models.con.tradeWares["cobalt"].average;

            // The 2000 floor keeps low or zero production from inflating the price or dividing by
            // zero.
            return moneyProduction < 2000 ? 2000 : moneyProduction;
        }

        /// <summary>
        /// Swaps time to coins.
        /// 
        /// Because the multiplication is 12 / 3600 the decimal will always be ".000 x"
        /// Even with the smallest time (5 seconds) the result is ~0.02 coins.
        /// So we need to round up to always charge at least one coin if time > 0.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static int GetCoinsForTime(double seconds)
        {
            if (seconds <= 0)
                return 0;
            // For example, 5 seconds is about 0.017 coins, charged as 1, and 3600 seconds is 12.
            return (int) Math.Ceiling(seconds * COINS_PER_SECOND);
        }
    }
}
