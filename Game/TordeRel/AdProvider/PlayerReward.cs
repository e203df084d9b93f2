/*
 * Holds a reward's id, amount and totalAmount in readonly fields that only the constructor sets,
 * so an instance never changes afterwards.
 */
using UnityEngine;

namespace TordeRel.AdProvider
{
    public class PlayerReward
    {
        public readonly string id;
        public readonly int amount;
        public readonly int totalAmount;

        public PlayerReward(string id, int amount, int totalAmount)
        {
            this.id = id;
            this.amount = amount;
            this.totalAmount = totalAmount;
        }
    }
}
