/*
 * Groups history time by state, power plan and power source. Those three strings form the group's
 * identity for equality and hashing. Duration and the two consumption values are settable and
 * don't affect equality. Sorting instead orders by Duration alone.
 */
using System;
using SyreZa;
using SyreZa.PowerControl2;
using PAProgramAccess;


namespace SyreZa.DailyHistoryFile.DataStructures
{
    public class StateGroup: IEquatable<StateGroup>, IComparable<StateGroup>
    {
        public StateGroup(string state, string powerplan, string powerSource)
        {
            State = state;
            PowerSource = powerSource;
            Powerplan = powerplan;
        }

        public string State{get; private set;}
        public string Powerplan{get; private set;}
        public string PowerSource {get; private set;}
        public TimeSpan Duration {get;set;}
        public Int32 Consumption{get; set;}
        public Int32 ExternalDisplayConsumptionMWh { get; set; }

        public bool Equals(StateGroup other)
        {
            return other.State.Equals(State) && other.Powerplan.Equals(Powerplan) && other.PowerSource.Equals(PowerSource);
        }

        public override int GetHashCode()
        {
            // XOR of the three hashes is symmetric, so swapped field values collide. Equals still
            // tells such groups apart.
            return State.GetHashCode() ^ Powerplan.GetHashCode() ^ PowerSource.GetHashCode();
        }

        #region IComparable<StateGroup> Members

        public int CompareTo(StateGroup other)
        {
            // Shortest duration sorts first. Groups with equal durations compare as 0 even when
            // Equals is false.
            return Duration.CompareTo(other.Duration);
        }

        #endregion
    }

}
