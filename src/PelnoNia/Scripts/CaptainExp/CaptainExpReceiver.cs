/*
 * A static bridge that turns each completed quest into captain experience. Init must be called
 * before quests complete. Calling it again disposes the previous CaptainExp's reactive values and
 * unhooks the previous QuestsHolder, so only the latest pair receives experience.
 */
using Quests;
using UnityEngine;

namespace CaptainExp
{
    public static class CaptainExpReceiver
    {
        private static CaptainExp _captainExp;
        private static QuestsHolder _questsHolder;

        public static void Init(CaptainExp captainExp, QuestsHolder questsHolder)
        {
            if (_captainExp != null)
            {
                _captainExp.Dispose();
            }

            if (_questsHolder != null)
            {
                _questsHolder.OnQuestCompleted -= OnQuestCompleted;
            }
            
            _captainExp = captainExp;
            _questsHolder = questsHolder;
            questsHolder.OnQuestCompleted += OnQuestCompleted;
        }

        private static void OnQuestCompleted(Quest quest)
        {
            AddExp(quest.QuestParams.CaptainExpGain);
        }

        private static void AddExp(ushort exp)
        {
            _captainExp.AddExp(exp);
        }
    }
}
