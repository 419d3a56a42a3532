using System;

namespace GarraRa.Props
{
    /// <summary>
    /// Basisklasse für ein Eigenschaftswert, das rein programmatisch verändert und abgefragt werden kann.
    /// </summary>
    public abstract class PropertyItem
    {
        private PropertyType m_propertyType;
        private bool m_canWrite = true;
        private object m_defaultValue;
        private object m_minimum;
        private object m_maximum;
        private IElement m_owner;

        public abstract object Value { get; set;}

        public PropertyItem(int propertyType) : this(PropertyType.GetPropertyType(propertyType))
        { 
        }

        public PropertyItem(PropertyType propertyType)
        {
            m_propertyType = propertyType;
            if (ValueType.IsValueType) {
                DefaultValue = Activator.CreateInstance(ValueType);
            }
        }

        public override string ToString()
        {
            return String.Format("PropItem: {0, 4} {1,-30} ({2} {4}<={3}<={5} W:{6})", this.PropertyType, this.Value, this.ValueType, this.DefaultValue, this.Minimum, this.Maximum, this.CanWrite);
        }

        /// <summary>
        /// Typ der Eigenschaft
        /// </summary>
        public PropertyType PropertyType
        {
            get { return m_propertyType; }
        }

        /// <summary>
        /// Id der Eigenschaft. Abkürzung für
        /// 
        /// PropertyItem.PropertyType.Id
        /// </summary>
        public int PropertyTypeId
        {
            get { return m_propertyType.Id; }
        }

        /// <summary>
        /// Typ des Eigenschaft. Abkürzung für
        /// 
        /// PropertyItem.PropertyType.ValueType
        /// </summary>
        public Type ValueType
        {
            get { return m_propertyType.ValueType; }
        }

        /// <summary>
        /// Element, welches diese Eigenschaft besitzt. Der besitzer wird durch PropertyList gesetzt.
        /// </summary>
        public IElement Owner
        {
            get { return m_owner; }
            internal set { m_owner = value; }
        }

        /// <summary>
        /// Liefert den Value als String oder setzt den Value neu
        /// (Wird von abgeleiteten Klassen überschrieben)
        /// </summary>
        public virtual string ValueAsString
        {
            get { return Convert.ToString(Value); }
            set { Value = Convert.ChangeType(value, ValueType); }
        }

        /// <summary>
        /// Standardwert
        /// </summary>
        public virtual object DefaultValue
        {
            get { return m_defaultValue; }
            set { m_defaultValue = Convert.ChangeType(value, ValueType); }
        }

        /// <summary>
        /// Setzbar?
        /// </summary>
        public virtual bool CanWrite
        {
            set { m_canWrite = value; }
            get { return m_canWrite; }
        }

        /// <summary>
        /// Minimalwert (kann null sein)
        /// </summary>
        public virtual object Minimum
        {
            set 
            {
                if (value == null) {
                    m_minimum = null;
                } else { 
                    m_minimum = Convert.ChangeType(value, ValueType);
                }
            }
            get { return m_minimum; }
        }

        /// <summary>
        /// Maximalwert (kann null sein)
        /// </summary>
        public virtual object Maximum
        {
            set 
            {
                if (value == null) {
                    m_maximum = null;
                } else {
                    m_maximum = Convert.ChangeType(value, ValueType);
                }
            }
            get { return m_maximum; }
        }

        /// <summary>
        /// Nullable (kann sein dass dieser Wert null ist)
        /// </summary>
        public virtual bool Nullable
        {
            get { return ValueType.IsClass; }
        }

        /// <summary>
        /// Setzt den wert auf den Standardwert zurück
        /// </summary>
        public void Reset()
        {
            Value = DefaultValue;
        }

        /// <summary>
        /// Gibt an, ob der zurzeit aktive Wert dem Standard-Wert entspricht
        /// </summary>
        public bool HasDefaultValue
        {
            get { return object.Equals(Value, DefaultValue); }
        }


    }
}
