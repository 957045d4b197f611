/*
 * Holds a frame-advance enabled flag and its paired command, readable through properties and
 * changed only through the constructor or Set.
 */
namespace GameStateManagement
{
    // frame advance constructs
    struct FRAMEADVANCEMODE
    {
        bool m_bEnabled;
        FRAMEADVANCECOMMAND m_Command;

        public bool bEnabled { get { return m_bEnabled; } }
        public FRAMEADVANCECOMMAND Command { get { return m_Command; } }

        public FRAMEADVANCEMODE(bool p_bEnabled, FRAMEADVANCECOMMAND p_Command)
        {
            m_bEnabled = p_bEnabled;
            m_Command = p_Command;
        }

        /// <summary>
        /// Because this is a struct, Set changes only the copy it is called on.
        /// </summary>
        public void Set(bool p_bEnabled, FRAMEADVANCECOMMAND p_Command)
        {
            m_bEnabled = p_bEnabled;
            m_Command = p_Command;
        }
    }
}
