// Stand-in for the RIA base library's business lists (the library can't be had): an observable
// list of items, with the edit transaction, Clone and MergeChangeLog carried over its items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using PrileVex.RIA.Base.Collection;
using PrileVex.RIA.Base.Collection.Generic;

namespace PrileVex.RIA.Base.Collection
{
    public interface IObjectList : IList
    {
    }
}

namespace PrileVex.RIA.Base.Collection.Generic
{
    public interface IObjectList<T> : IList<T>
    {
    }

    public class ObjectList<T> : ObservableCollection<T>, IObjectList<T>, IObjectList
    {
    }
}

namespace PrileVex.RIA.Base.BO.Generic
{
    public interface IBusinessListObject<T>
    {
        IObjectList<T> list { get; }

        string listItemClass { get; set; }

        Type metaList { get; set; }
    }

    public interface IBusinessDataSetObject<T> : IBusinessListObject<T>
    {
    }

    public class BusinessDataSetObject<T> : IBusinessDataSetObject<T>, IBusinessListCopy
    {
        private List<T> editItems;

        public BusinessDataSetObject()
        {
        }

        /// <summary>
        /// An empty list of the same kind as the given one; the caller adds the items.
        /// </summary>
        public BusinessDataSetObject(IBusinessDataSetObject<T> other)
        {
            listItemClass = other.listItemClass;
            metaList = other.metaList;
        }

        public IObjectList<T> list { get; } = new ObjectList<T>();

        public string listItemClass { get; set; }

        [JsonIgnore]
        public Type metaList { get; set; }

        /// <summary>
        /// Starts an edit of the list and of each item in it.
        /// </summary>
        public void Edit()
        {
            editItems = new List<T>(list);
            foreach (T item in list)
            {
                (item as AbstractBusinessObject)?.Edit();
            }
        }

        /// <summary>
        /// Puts back the items held at Edit, each with its values at Edit.
        /// </summary>
        public void CancelUpdate()
        {
            if (editItems == null)
            {
                return;
            }
            list.Clear();
            foreach (T item in editItems)
            {
                (item as AbstractBusinessObject)?.CancelUpdate();
                list.Add(item);
            }
            editItems = null;
        }

        /// <summary>
        /// Takes the changes as saved: deleted items leave the list, the others are unchanged from here on.
        /// </summary>
        public void MergeChangeLog()
        {
            ((IBusinessListCopy)this).MergeGraph(new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        void IBusinessListCopy.MergeGraph(HashSet<object> merged)
        {
            editItems = null;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                AbstractBusinessObject item = list[i] as AbstractBusinessObject;
                if (item == null)
                {
                    continue;
                }
                if (item.bod.state == BOState.Delete)
                {
                    list.RemoveAt(i);
                }
                else
                {
                    item.MergeGraph(merged);
                }
            }
        }

        object IBusinessListCopy.CloneGraph(Dictionary<object, object> copies)
        {
            BusinessDataSetObject<T> copy = new BusinessDataSetObject<T>(this);
            foreach (T item in list)
            {
                AbstractBusinessObject bo = item as AbstractBusinessObject;
                copy.list.Add(bo == null ? item : (T)(object)bo.CloneGraph(copies));
            }
            return copy;
        }
    }
}
