/*
 * A plain class, not a component, offering match, reward and currency calls whose bodies hold no
 * logic: the scene switches break on every listed case, IncrementCurrency and AdReward return at
 * once, and DecrementCurrency and Validate return false for any cost.
 */
namespace lanvarex
{
	public class CurrencyManager
    {
        public void JoinMatch(SceneName scene)
        {
            switch(scene)
            {
                case SceneName.BackyardBBQ:               break;
                case SceneName.Beach:                     break;
                case SceneName.TailGate:                  break;
            }
        }

        public void EndMatch(SceneName scene)
        {
            switch(scene)
            {
                case SceneName.BackyardBBQ:               break;
                case SceneName.Beach:                     break;
                case SceneName.TailGate:                  break;
            }
        }

        public void IncrementCurrency(int gain)
        {
        }

        public void AdReward()
        {
        }

        public bool DecrementCurrency(int cost)
        {
            return false;
        }

        public bool Validate(int cost)
        {
            return false;
        }
    }
}
