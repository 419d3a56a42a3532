using System;
using System.Reflection;

namespace GarraRa.Props
{
    /// <summary>
    /// BoundPropertyItem-Attribute. Kann bei einem Framework an die gewünschte Property der Klasse
    /// gesetzt werden um sie zu einem PropertyItem zu machen.
    /// </summary>
    public class BoundPropertyItemAttribute : Attribute
    {
        private int m_propertyType;
        private object m_defaultValue;
        private object m_minimum;
        private object m_maximum;
        private bool m_setReadonly;

        /// <summary>
        /// Liefert das BoundPropertyItemAttribute für die angegebene Property-Info.
        /// 
        /// Falls kein Attribut gefunden wurde wird null zurückgegeben.
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        public static BoundPropertyItemAttribute GetAttribute(PropertyInfo propertyInfo)
        {
            object[] list = propertyInfo.GetCustomAttributes(typeof(BoundPropertyItemAttribute), true);
            if (list.Length > 0) {
                return (BoundPropertyItemAttribute)list[0];
            }
            return null;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="propertType">Typ der Eigenschaft (aus dem Framework)</param>
        /// <param name="valueType">Der Werttyp</param>
        public BoundPropertyItemAttribute(int propertyType, Type valueType) : this(propertyType, Activator.CreateInstance(valueType), null, null)
        { 
            // Leer
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="propertType">Typ der Eigenschaft (aus dem Framework)</param>
        public BoundPropertyItemAttribute(Enum propertyType) : this(Convert.ToInt32(propertyType))
        { 
            // Leer
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="propertType">Typ der Eigenschaft (aus dem Framework)</param>
        public BoundPropertyItemAttribute(int propertyType) : this(propertyType, null, null, null)
        { 
            // Leer
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="propertType">Typ der Eigenschaft (aus dem Framework)</param>
        /// <param name="stdWert">Standardwert dieser Eigenschaft</param>
        public BoundPropertyItemAttribute(int propertyType, object defaultValue) : this(propertyType, defaultValue, null, null)
        { 
            // Leer
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="propertType">Typ der Eigenschaft (aus dem Framework)</param>
        /// <param name="stdWert">Standardwert dieser Eigenschaft</param>
        /// <param name="minimum">Minimalwert</param>
        /// <param name="maximum">Maximalwert</param>
        public BoundPropertyItemAttribute(int propertyType, object defaultValue, object minimum, object maximum)
        {
            m_propertyType = propertyType;
            m_defaultValue = defaultValue;
            m_minimum = minimum;
            m_maximum = maximum;
        }

        /// <summary>
        /// Typ der Eigenschaft (aus dem Framework)
        /// </summary>
        public int PropertyType
        {
            get { return m_propertyType; }
        }

        /// <summary>
        /// Standardwert
        /// </summary>
        public object DefaultValue
        {
            get { return m_defaultValue; }
        }

        /// <summary>
        /// Minimalwert
        /// </summary>
        public object Minimum
        {
            get { return m_minimum; }
        }

        /// <summary>
        /// Maximalwert
        /// </summary>
        public object Maximum
        {
            get { return m_maximum; }
        }

        public bool SetReadonly
        {
            get { return m_setReadonly; }
            set { m_setReadonly = value; }
        }

        /// <summary>
        /// Erstellt ein PropertyItem, welches an die angegebene Information gebunden wird.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        public virtual PropertyItem CreatePropertyItem(object owner, PropertyInfo pInfo)
        {
            return new BoundPropertyItem(owner, pInfo, this);
        }
    }
    /// <summary>
    /// Property-Item, welches direkt mit einem Eigenschaftswert verknüpft ist
    /// </summary>
    public class BoundPropertyItem : PropertyItem
    {
        private object m_owner;
        private PropertyInfo m_propertyInfo;

        public BoundPropertyItem(object owner, PropertyInfo propertyInfo) : this(owner, propertyInfo, BoundPropertyItemAttribute.GetAttribute(propertyInfo))
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public BoundPropertyItem(object owner, PropertyInfo propertyInfo, BoundPropertyItemAttribute attr) : base(attr.PropertyType)
        {
            m_owner = owner;
            m_propertyInfo = propertyInfo;
            if (attr.DefaultValue != null) {
                this.DefaultValue = attr.DefaultValue;
            }
            this.Minimum = attr.Minimum;
            this.Maximum = attr.Maximum;
            if (attr.SetReadonly) {
                this.CanWrite = false;
            }
        }

        public override object Value
        {
            get
            { 
                return m_propertyInfo.GetValue(m_owner, null); 
            }
            set 
            {
                if (value is IConvertible) {
                    m_propertyInfo.SetValue(m_owner, Convert.ChangeType(value, this.ValueType), null);
                    return;
                }
                m_propertyInfo.SetValue(m_owner, value, null);
            }
        }

        public override bool CanWrite
        {
            set { base.CanWrite = value; }
            get { return m_propertyInfo.CanWrite && base.CanWrite; }
        }
    }
}
