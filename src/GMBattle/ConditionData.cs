/*
 * Holds one timed battle condition: a TYPE, a remaining turn count and a value. Set loads all
 * three. Each Play call counts one turn down and hands the type and value to the caller's
 * callback. Once the count drops below zero, the condition resets to NONE with zero turns.
 */
namespace GMBattle
{
    public class ConditionData
    {
        public enum TYPE
        {
            NONE,
            DOT_FIRE,
            ATT_DOWN,
            ADD_FIRE,
            ADD_WIND,
            ADD_TREE,
            ATT_UP,
            DEF_UP,
            ADD_NONE,
            ADD_WATER,
            MAX,
        }

        public TYPE type;
        public int turn;
        public float val;


        public ConditionData()
        {
        }

        public void Set(int useTurn, TYPE buffType, float applyValue)
        {
            turn = useTurn;
            type = buffType;
            val = applyValue;
        }

        /// <summary>
        /// The turn is decremented before the callback runs, so Set(2, ...) gives three callback
        /// calls (turn 1, 0, -1), and Stop follows the third; Set(0, ...) applies once. A null
        /// callback still uses up the turn.
        /// </summary>
        public void Play(System.Action<TYPE, float> func)
        {
            --turn;
            if (func != null)
            {
                func(type, val);
            }

            if (turn < 0)
            {
                Stop();
            }
        }

        public string SpriteName
        {
            get
            {
                switch (type)
                {
                    case ConditionData.TYPE.DOT_FIRE:
                        break;
                    case ConditionData.TYPE.ATT_DOWN:
                        break;
                    case ConditionData.TYPE.ADD_FIRE:
                        break;
                    case ConditionData.TYPE.ADD_WIND:
                        break;
                    case ConditionData.TYPE.ADD_TREE:
                        break;
                    case ConditionData.TYPE.ATT_UP:
                        break;
                    case ConditionData.TYPE.DEF_UP:
                        break;
                    case ConditionData.TYPE.ADD_NONE:
                        break;
                    case ConditionData.TYPE.ADD_WATER:
                        break;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Only type and turn are reset; val keeps its last value.
        /// </summary>
        private void Stop()
        {
            turn = 0;
            type = TYPE.NONE;
        }
    }
}
