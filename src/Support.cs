/*
 * Presents an in-memory collection of objects to a C1 report as a recordset, and defines the id
 * lists carried when scores are added. ReportDataSource builds its field names and types from the
 * public properties of the first item, so every item is expected to have that item's shape. A
 * CollectionView built over the collection is the record cursor that the navigation, bookmark and
 * field-value methods move and read.
 */
using C1.WPF.DataGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Simpler.Tenpin.Sprint
{
    public class ReportDataSource : C1.C1Report.IC1ReportRecordset
    {


        private ObservableCollection<object> _collection;
        public ObservableCollection<object> Collection
        {
            get { return _collection; }
            // Assigning a collection clears the field lists and rebuilds them from the first item.
            // An empty collection leaves the report with no fields.
            set 
            {
                _collection = value;
                _fieldNames.Clear();
                _fieldTypes.Clear();
                if (value.Count > 0)
                    GetFieldNamesAndTypes(value[0]);
            }
        }

        /// <summary>
        /// These two lists run in parallel: the entries at the same index give one property's name
        /// and type.
        /// </summary>
        private List<string> _fieldNames;
        private List<Type> _fieldTypes;
        private CollectionView _objectsCollectionView;

        /// <summary>
        /// The lists are created before Collection is assigned because its setter clears and fills
        /// them.
        /// </summary>
        public ReportDataSource(ObservableCollection<object> collection)
        {
            _fieldNames = new List<string>();
            _fieldTypes = new List<Type>();
            this.Collection = collection;
            // The view is created once, over the collection passed to the constructor.
            _objectsCollectionView = new CollectionView(this.Collection);
        }

        // Collects the names and the types of the fields (a record consists of fields)
        private void GetFieldNamesAndTypes(object collectionItem)
        {
            PropertyInfo[] pi = collectionItem.GetType().GetProperties();

            foreach (var pinfo in pi)
            {
                _fieldNames.Add(pinfo.Name);
                _fieldTypes.Add(pinfo.PropertyType);
            }
        }

        /// <summary>
        /// Any filter text is ignored, so every record stays visible.
        /// </summary>
        public void ApplyFilter(string filter)
        {
            //Cant be bothered with allowing this
        }

        /// <summary>
        /// The sort text is used as a property name on the first item, and the items are ordered by
        /// that property's value, highest first. For values [150, 210, 180], the first pass moves
        /// 210 to index 0, giving [210, 150, 180], and the second moves 180 to index 1, giving
        /// [210, 180, 150]. Moving items in place lets collection observers see moves rather than a
        /// new list.
        /// </summary>
        public void ApplySort(string sort)
        {
            //can be pretty simple stuff, though, excludes 'orderby' etc so:  have to select prop on dataitem
            PropertyInfo prop = Collection[0].GetType().GetProperty(sort);
            var sorted = Collection.OrderByDescending(x => prop.GetValue(x, null)).ToList();
            for (int i = 0; i < sorted.Count; i++)
                Collection.Move(Collection.IndexOf(sorted[i]), i);
        }
        #region IC1ReportRecordset Members


        public bool BOF()
        {
            //Allows Report to retrieve beginning of file value
            if (_objectsCollectionView.CurrentPosition == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The cursor reaches EOF when MoveNext steps past the last item, where the position equals
        /// Count.
        /// </summary>
        public bool EOF()
        {
            //Allows Report to retrieve end of file value
            if (_objectsCollectionView.CurrentPosition == _objectsCollectionView.Count)
                return true;
            else
                return false;
        }

        public string[] GetFieldNames()
        {
            return _fieldNames.ToArray();
        }

        public Type[] GetFieldTypes()
        {
            return _fieldTypes.ToArray();
        }

        /// <summary>
        /// fieldIndex indexes the current item's property list in the same order
        /// GetFieldNamesAndTypes used. When the cursor is before the first or after the last record
        /// there is no current item, and null is returned.
        /// </summary>
        public object GetFieldValue(int fieldIndex)
        {
            object currentItem = _objectsCollectionView.CurrentItem;
            if (currentItem != null) 
                return currentItem.GetType().GetProperties()[fieldIndex].GetValue(currentItem, null); 
            else 
                return null;
        }

        public void MoveFirst()
        {
            _objectsCollectionView.MoveCurrentToFirst();
        }

        public void MoveLast()
        {
            _objectsCollectionView.MoveCurrentToLast();
        }

        public void MoveNext()
        {
            _objectsCollectionView.MoveCurrentToNext();
        }

        public void MovePrevious()
        {
            _objectsCollectionView.MoveCurrentToPrevious();
        }

        #endregion

        /// <summary>
        /// A bookmark is simply the cursor's position, and SetBookmark moves back to that position.
        /// </summary>
        public int GetBookmark()
        {
            return _objectsCollectionView.CurrentPosition;
        }

        public void SetBookmark(int bkmk)
        {
            _objectsCollectionView.MoveCurrentToPosition(bkmk);
        }
    }


    /// <summary>
    /// Both id lists are created in the constructor, so callers can add to them without checking
    /// for null.
    /// </summary>
    internal class ScoresAddedEventArgs
    {
        #region Constructor

        internal ScoresAddedEventArgs()
        {
            ObjectiveIds = new List<int>();
            SquadIds = new List<int>();
        }

        #endregion

        #region Properties

        internal List<int> ObjectiveIds { get; set; }
        internal List<int> SquadIds { get; set; }

        #endregion
    }

}
