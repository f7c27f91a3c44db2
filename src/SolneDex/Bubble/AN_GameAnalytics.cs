/*
 * Reports level progress, item use, purchases and bonus rewards to Unity Analytics. Each public
 * method flattens its arguments into alternating name and value objects and passes them to Send.
 * Send pairs them into a parameter dictionary and fires one custom event.
 */
using System.Collections.Generic;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Game analytics: each call is reported as a custom analytics event named after the call,
    /// with its arguments as parameters. Bonus sources are GameAnalyticsArgsName and StoryType
    /// ids, or 3 (challenge reward) and 4 (Facebook login reward).
    /// </summary>
    public static class AN_GameAnalytics
    {
        public static void SetPlayerLevel(int level)
        {
            Send("SetPlayerLevel", "level", level);
        }

        public static void EntryLevel(int level)
        {
            Send("EntryLevel", "level", level);
        }

        public static void PassLevel(int level)
        {
            Send("PassLevel", "level", level);
        }

        public static void FailLevel(int level)
        {
            Send("FailLevel", "level", level);
        }

        public static void UseProp(string item, int count, int unitCoin)
        {
            Send("UseProp", "item", item, "count", count, "unitCoin", unitCoin);
        }

        public static void BuyPropByCoin(string item, int count, double unitCoin)
        {
            Send("BuyPropByCoin", "item", item, "count", count, "unitCoin", unitCoin);
        }

        public static void UserPay(double price, int coinCount)
        {
            Send("UserPay", "price", price, "coinCount", coinCount);
        }

        /// <summary>
        /// The overload without a source sends no source parameter at all rather than a default
        /// value. Both overloads report under the same event name and differ only in that
        /// parameter.
        /// </summary>
        public static void UserPay(double price, int coinCount, int source)
        {
            Send("UserPay", "price", price, "coinCount", coinCount, "source", source);
        }

        public static void UserPayProp(double price, string item, int count, double unitCoin, int source)
        {
            Send("UserPayProp", "price", price, "item", item, "count", count, "unitCoin", unitCoin, "source", source);
        }

        public static void ExtraBonus(int coinCount, int source)
        {
            Send("ExtraBonus", "coinCount", coinCount, "source", source);
        }

        /// <summary>
        /// Shares the ExtraBonus event name with the coin overload, so the two are told apart only
        /// by their parameter names.
        /// </summary>
        public static void ExtraBonus(string item, int count, double unitCoin, int source)
        {
            Send("ExtraBonus", "item", item, "count", count, "unitCoin", unitCoin, "source", source);
        }

        private static void Send(string eventName, params object[] keyValues)
        {
            var parameters = new Dictionary<string, object>();
            // The loop steps two at a time and stops before a trailing unpaired entry, so five
            // items give two parameters and the fifth is dropped. Every even-position entry must
            // be a string or the cast throws, and a repeated name keeps its last value.
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                parameters[(string)keyValues[i]] = keyValues[i + 1];
            }
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
        }
    }
}
