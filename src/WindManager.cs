using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// Each game scene carries one, and GameSceneManager hands it to GameManager. The camera looks
    /// down -z, so a wind to the left of the screen pushes toward +x.
    /// </summary>
    public class WindManager : MonoBehaviour
    {
        /// <summary>
        /// Force per unit of wind speed; at the top speed of 10 the bag feels a crosswind of 1,
        /// which BagToss doubles.
        /// </summary>
        private const float FORCE_PER_SPEED = 0.1f;

        public float maxWindSpeed = 10f;

        /// <summary>
        /// The last wind generated or set; it starts calm.
        /// </summary>
        public WindValue Value { get; private set; }

        private void Awake()
        {
            SetWind(0, 0);
        }

        /// <summary>
        /// A random speed from calm to maxWindSpeed, blowing left or right with equal chance.
        /// </summary>
        public WindValue GenerateWind()
        {
            return SetWind(UnityEngine.Random.Range(0f, maxWindSpeed), UnityEngine.Random.Range(0, 2));
        }

        /// <summary>
        /// Side 1 blows to the left of the screen and any other side to the right.
        /// </summary>
        public WindValue SetWind(float speed, int side)
        {
            bool isLeft = side == 1;

            Value = new WindValue
            {
                WindSpeed = speed,
                SWindSpeed = speed.ToString("0.0"),
                WindIsLeft = isLeft,
                WindForce = new Vector3((isLeft ? 1f : -1f) * speed * FORCE_PER_SPEED, 0f, 0f)
            };

            Debug.Log("[ralriro] wind: " + Value.SWindSpeed + (isLeft ? " left" : " right"));
            return Value;
        }
    }
}
