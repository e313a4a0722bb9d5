namespace IxmeTec
{
    /// <summary>
    /// A stat that grows linearly with level: base + growth * (level - 1).
    /// </summary>
    public class XCStatus
    {
        protected int m_base;
        protected int m_growth;
        protected int m_level;
        protected int m_exp;

        public XCStatus() : this(0, 0, 1, 0) { }

        public XCStatus(int statusBase, int statusGrowth, int level, int exp)
        {
            m_base = statusBase;
            m_growth = statusGrowth;
            m_level = level;
            m_exp = exp;
        }

        public virtual int Value { get { return m_base + m_growth * (m_level - 1); } }
    }
}
