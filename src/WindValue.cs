using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// One wind: its speed for the wind label, its side for the arrow and the WindForce that
    /// BagToss applies to a bag in flight. A remote wind carries only the side and the speed as
    /// the other side formatted it.
    /// </summary>
    public class WindValue
    {
        public float WindSpeed { get; set; }
        public string SWindSpeed { get; set; }
        public bool WindIsLeft { get; set; }
        public Vector3 WindForce { get; set; }
    }
}
