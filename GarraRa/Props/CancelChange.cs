namespace GarraRa.Props
{
    /// <summary>
    /// Spezieller IChangeInfo, der angibt, dass die Änderung abgebrochen werden soll.
    /// </summary>
    public class CancelChange : IChangeInfo
    {
        private CancelChange()
        { 
        }

        private static CancelChange m_value = new CancelChange();
        public static CancelChange Value
        {
            get { return m_value; }
        }
    }
}
