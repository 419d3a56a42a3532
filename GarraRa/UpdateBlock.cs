using System;

namespace GarraRa
{
    /// <summary>
    /// Hilfsklasse für IUpdateable-Implementierungen um des BeginUpdate/EndUpdate in einem
    /// IDisposable-Block zu kapseln. Verwendung:
    /// 
    /// using (UpdateBlock x1 = new UpdateBlock(iUpdatable))
    /// {
    ///   // IUpdateable wird automatisch mit BeginUpdate aktiviert.
    /// } 
    /// // IUpdateable wird automatisch mit EndUpdate beendet (nur bei Standardverwendung)
    /// 
    /// </summary>
    public class UpdateBlock : IDisposable
    {
        public UpdateBlock()
        {
        }

        public UpdateBlock(IUpdatable updateable)
        { 
            m_updateable = updateable;
            m_updateable.BeginUpdate();
        }

        /// <summary>
        /// Ändert das Updateable neu. Das alte Updateable wird mit EndUpdate
        /// beendet und das neue mit BeginUpdate gestartet.
        /// </summary>
        /// <param name="value"></param>
        public void SetUpdatable(IUpdatable value)
        {
            if (value == m_updateable)
                return;
            if (m_updateable != null) {
                m_updateable.EndUpdate();
            }
            m_updateable = value;
            if (m_updateable != null) {
                m_updateable.BeginUpdate();
            }
        }

        public void Dispose()
        {
            if (m_updateable != null) {
                m_updateable.EndUpdate();
                m_updateable = null;
            }
            GC.SuppressFinalize(this);
        }

        private IUpdatable m_updateable;
    }
}
