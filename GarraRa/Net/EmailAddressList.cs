/*
 * Holds mail addresses of one recipient kind, fixed at construction, and builds EmailAddress items
 * from plain strings. Every added entry gets a new EmailAddress, and neither duplicates nor
 * address formats are checked.
 */
using System.Collections.Generic;

namespace GarraRa.Net
{
    public class EmailAddressList : List<EmailAddress>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="addrType">アドレス名リストの種類</param>
        public EmailAddressList(EmailAddressType addrType)
        {
            this.AddressType = addrType;
        }

        /// <summary>
        /// アドレス名リストの種類
        /// </summary>
        public EmailAddressType AddressType
        {
            get
            {
                return m_addressType;
            }
            private set
            {
                m_addressType = value;
            }
        }

        /// <summary>
        /// メールアドレスの追加
        /// </summary>
        public EmailAddress Add(string name, string address)
        {
            EmailAddress item = new EmailAddress();
            item.Name = name;
            item.Address = address;
            // The argument is an EmailAddress, so this resolves to the inherited List Add rather
            // than to the string overloads here.
            this.Add(item);
            return item;
        }

        /// <summary>
        /// メールアドレスの追加
        /// </summary>
        public EmailAddress Add(string address)
        {
            EmailAddress item = new EmailAddress();
            // Address-only entries get an empty name rather than null.
            item.Name = "";
            item.Address = address;
            this.Add(item);
            return item;
        }

        /// <summary>
        /// メールアドレスの配列を追加
        /// </summary>
        public void AddRange(IEnumerable<string> addresses)
        {
            // Each string becomes its own entry with an empty name; this overload sits beside
            // List's AddRange, which takes EmailAddress items.
            foreach (string addr in addresses)
            {
                this.Add(addr);
            }
        }

        private EmailAddressType m_addressType;
    }
}
