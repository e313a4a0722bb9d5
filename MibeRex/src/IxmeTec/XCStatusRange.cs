/*
 * Rolls a new random status on every read of Value, between a minimum and a maximum status that
 * share one level and one experience.
 */
using Random = UnityEngine.Random;

namespace IxmeTec
{
    public class XCStatusRange : XCStatus
    {
        protected XCStatus m_minStatus;
        protected XCStatus m_maxStatus;

        public XCStatusRange(int minStatusBase, int minStatusGrowth, int maxStatusBase, int maxStatusGrowth, int level, int exp)
        {
            m_minStatus = new XCStatus(minStatusBase, minStatusGrowth, level, exp);
            m_maxStatus = new XCStatus(maxStatusBase, maxStatusGrowth, level, exp);
        }

        public XCStatusRange() : this(0, 0, 0, 0, 1, 0) { }

        /// <summary>
        /// Integer Random.Range excludes the maximum, so a min of 5 and a max of 10 gives 5 to 9.
        /// </summary>
        public override int Value { get { return Random.Range(m_minStatus.Value, m_maxStatus.Value); } }
    }
}
