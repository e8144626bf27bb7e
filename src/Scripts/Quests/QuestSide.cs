/*
 * A side quest whose typed parameter view is the base parameters cast with as, so it is null for
 * any other parameter type.
 */
namespace Quests
{
    public class QuestSide : Quest
    {
        public QuestParams_Side QuestParamsSide
        {
            get
            {
                return QuestParams as QuestParams_Side;
            }
        }

        public QuestSide(global::Quests.QuestParams questParams) : base(questParams)
        {
        }
    }
}
