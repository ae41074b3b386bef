// Stand-in for the RIA base library's business object (the library can't be had): the state
// descriptor, deep Clone, and an edit transaction over the object's own public properties.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace PrileVex.RIA.Base.BO
{
    public abstract class AbstractBusinessObject : INotifyPropertyChanged
    {
        private Dictionary<PropertyInfo, object> editValues;
        private int editState;

        public BusinessObjectDescriptor bod { get; set; } = new BusinessObjectDescriptor();

        public event PropertyChangedEventHandler PropertyChanged;

        protected internal void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A copy whose business objects and lists are copies too, so editing it leaves this one as it was.
        /// </summary>
        public virtual object Clone()
        {
            return CloneGraph(new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        internal AbstractBusinessObject CloneGraph(Dictionary<object, object> copies)
        {
            object done;
            if (copies.TryGetValue(this, out done))
            {
                return (AbstractBusinessObject)done;
            }
            AbstractBusinessObject copy = (AbstractBusinessObject)MemberwiseClone();
            copies[this] = copy;
            copy.PropertyChanged = null;
            copy.editValues = null;
            copy.bod = new BusinessObjectDescriptor { state = bod.state };
            foreach (PropertyInfo property in EditableProperties())
            {
                object value = property.GetValue(this);
                if (value is AbstractBusinessObject)
                {
                    property.SetValue(copy, ((AbstractBusinessObject)value).CloneGraph(copies));
                }
                else if (value is IBusinessListCopy)
                {
                    property.SetValue(copy, ((IBusinessListCopy)value).CloneGraph(copies));
                }
            }
            return copy;
        }

        /// <summary>
        /// Starts an edit: the property values and the state are kept until CancelUpdate or MergeChangeLog.
        /// </summary>
        public virtual void Edit()
        {
            editValues = new Dictionary<PropertyInfo, object>();
            foreach (PropertyInfo property in EditableProperties())
            {
                editValues[property] = property.GetValue(this);
            }
            editState = bod.state;
        }

        /// <summary>
        /// Puts back the values and the state kept at Edit.
        /// </summary>
        public virtual void CancelUpdate()
        {
            if (editValues == null)
            {
                return;
            }
            foreach (KeyValuePair<PropertyInfo, object> pair in editValues)
            {
                pair.Key.SetValue(this, pair.Value);
                RaisePropertyChanged(pair.Key.Name);
            }
            bod.state = editState;
            editValues = null;
        }

        /// <summary>
        /// Takes the changes as saved: the object and the objects and lists it holds are unchanged from here on.
        /// </summary>
        public virtual void MergeChangeLog()
        {
            MergeGraph(new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        internal void MergeGraph(HashSet<object> merged)
        {
            if (!merged.Add(this))
            {
                return;
            }
            editValues = null;
            bod.state = BOState.Unchanged;
            foreach (PropertyInfo property in EditableProperties())
            {
                object value = property.GetValue(this);
                if (value is AbstractBusinessObject)
                {
                    ((AbstractBusinessObject)value).MergeGraph(merged);
                }
                else if (value is IBusinessListCopy)
                {
                    ((IBusinessListCopy)value).MergeGraph(merged);
                }
            }
        }

        private IEnumerable<PropertyInfo> EditableProperties()
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && property.Name != "bod")
                {
                    yield return property;
                }
            }
        }
    }

    internal interface IBusinessListCopy
    {
        object CloneGraph(Dictionary<object, object> copies);

        void MergeGraph(HashSet<object> merged);
    }
}
