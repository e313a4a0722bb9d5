/*
 * Keeps the per-turn skill essence total, the score and the deletion-tag bit set used while a
 * decision pass resolves.
 */
using UnityEngine;
namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region effect_func
        /// <summary>
        /// Once more than 20 essence has been added this turn, new essence is dropped; the test
        /// comes before the add, so a turn can end above 20, as 19 + 5 = 24.
        /// </summary>
        public void AddSkillEssence(int essence)
        {
            if (m_skillEssenceInTurn > 20)
                return;

            m_skillEssenceInTurn += essence;

            if (m_characterController != null)
            {
                m_characterController.AddEssence(essence);
            }
        }

        public int Score
        {
            get { return m_score; }
        }

        public void AddScore(int score)
        {
            m_score += score;
        }

        public int GetNewDeletingTag()
        {
            return ++m_lastDeletingTag;
        }

        public void AddDeletingTag(int tag)
        {
            // The mask keeps the shift within 0..31, so tag 33 sets bit 1.
            m_deletingTag = m_deletingTag + (1 << (tag & 0x1f));
            m_lastDeletingTag = tag;
        }

        public bool IsExistDeletingTag(int tag)
        {
            // Tag 0 always counts as present.
            if (tag == 0)
            {
                return true;
            }

            return ((m_deletingTag & (1 << tag)) != 0);
        }

        public void ClearDeletingTag()
        {
            m_deletingTag = 0x0;
            m_lastDeletingTag = 0x0;
        }
        #endregion
    }
}
