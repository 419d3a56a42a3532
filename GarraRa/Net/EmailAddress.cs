/*
 * Holds one recipient's display name and address as plain settable strings; both stay null until
 * set, and neither is validated. EmailAddressList fills Name with an empty string when only an
 * address is given.
 */
namespace GarraRa.Net
{
    /// <summary>
    /// メールアドレスの情報一つを管理する
    /// </summary>
    public class EmailAddress
    {
        /// <summary>
        /// メールの宛先の名前
        /// </summary>
        public string Name{
            get{
                return m_name;
            }
            set{
                m_name = value;
            }
        }

        /// <summary>
        /// メールアドレス
        /// </summary>
        public string Address{
            get{
                return m_address; 
            }
            set{
                m_address = value;
            }
        }

        private string m_name;
        private string m_address;
    } // class EmailAddress
}
