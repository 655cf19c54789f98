using System;
using System.Collections.Generic;
using System.Data;


namespace Midetec.ActiveDirectoryAccess.LinqExtentions
{
    /// <summary>
    /// Sequence helpers plus conversions between sequences, DataTables and DataViews.
    /// </summary>
    public static class LinqExtentions
    {
        /// <summary>
        /// Lazy: the action runs only while the result is enumerated, once per enumeration.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T item in enumerable)
            {
                action(item);
                yield return item;
            }
        }

        /// <summary>
        /// Each row is cast to T, so T must be DataRow or a type a DataRow can be cast to.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this DataTable dataTable, Action<T> action)
        {
            foreach (T item in dataTable.Rows)
            {
                action(item);
                yield return item;
            }
        }

        /// <summary>
        /// Yields the function's result in place of each item, lazily.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumerable, Func<T, T> func)
        {
            foreach (T item in enumerable)
            {
                yield return func(item);
            }
        }

        /// <summary>
        /// Projects each row of the table to T, lazily.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this DataTable dataTable, Func<DataRow, T> func)
        {
            foreach (DataRow item in dataTable.Rows)
            {
                yield return func(item);
            }
        }

        /// <summary>
        /// Projects typed row collections such as those from DataTable.AsEnumerable.
        /// </summary>
        public static IEnumerable<TResult> ForEach<TRow, TResult>(this System.Data.EnumerableRowCollection<TRow> source, Func<TRow, TResult> func)
        {
            foreach (TRow item in source)
            {
                yield return func(item);
            }
        }



        #region ToDataTable
        /// <summary>
        /// Converts a sequence to a typed <see cref="DataTable" />.
        /// </summary>
        /// <typeparam name="T">The type of sequence.</typeparam>
        /// <param name="source">The sequence of elements to convert.</param>
        /// <returns>A <see cref="DataTable" /> that contains clones of 
        /// the elements in the <paramref name="source" /> sequence.</returns>
        public static DataTable ToDataTable<T>(this IEnumerable<T> source)
        {
            // A new converter reflects over T's public fields and properties on each call.
            var converter = new ObjectConverter<T>();
            return converter.Convert(source);
        }

        /// <summary>
        /// Converts a sequence to a typed <see cref="DataTable" />.
        /// </summary>
        /// <typeparam name="T">The type of sequence.</typeparam>
        /// <param name="source">The sequence of elements to convert.</param>
        /// <param name="dataTable">The preconfigured <see cref="DataTable" /> 
        /// to which results will be loaded.</param>
        /// <param name="loadOptions">A <see cref="LoadOption" /> value to use 
        /// when loading values into the current <see cref="DataRow" />.</param>
        /// <returns>A <see cref="DataTable" /> that contains clones of 
        /// the elements in the <paramref name="source" /> sequence.</returns>
        public static DataTable ToDataTable<T>(this IEnumerable<T> source, DataTable dataTable, LoadOption? loadOptions)
        {
            // The given table keeps its existing columns; only missing ones are added.
            var converter = new ObjectConverter<T>();
            return converter.Convert(source, dataTable, loadOptions);
        }

        #endregion

        #region CopyToDataTable
        /// <summary>
        /// Copies a sequence to a typed <see cref="DataTable" />.
        /// </summary>
        /// <typeparam name="T">The type of sequence.</typeparam>
        /// <param name="source">The sequence of elements to convert.</param>
        /// <returns>A <see cref="DataTable" /> that contains clones of 
        /// the elements in the <paramref name="source" /> sequence.</returns>
        public static DataTable CopyToDataTable<T>(this IEnumerable<T> source)
        {
            // Same conversion as ToDataTable.
            var converter = new ObjectConverter<T>();
            return converter.Convert(source);
        }

        /// <summary>
        /// Copies a sequence to a typed <see cref="DataTable" />.
        /// </summary>
        /// <typeparam name="T">The type of sequence.</typeparam>
        /// <param name="source">The sequence of elements to convert.</param>
        /// <param name="dataTable">The preconfigured <see cref="DataTable" /> 
        /// to which results will be loaded.</param>
        /// <param name="loadOptions">A <see cref="LoadOption" /> value to use 
        /// when loading values into the current <see cref="DataRow" />.</param>
        /// <returns>A <see cref="DataTable" /> that contains clones of 
        /// the elements in the <paramref name="source" /> sequence.</returns>
        public static DataTable CopyToDataTable<T>(this IEnumerable<T> source, DataTable dataTable, LoadOption? loadOptions)
        {
            var converter = new ObjectConverter<T>();
            return converter.Convert(source, dataTable, loadOptions);
        }
        #endregion

        #region AsDataView

        /// <summary>
        /// Returns a <see cref="DataView" /> for a strongly typed
        /// sequence. 
        /// </summary>
        /// <typeparam name="T">The type of sequence.</typeparam>
        /// <param name="source">The sequence of elements.</param>
        /// <returns>A <see cref="DataView" /> for the 
        /// <paramref name="source" /> sequence.</returns>
        public static DataView AsDataView<T>(this IEnumerable<T> source)
        {
            // The view belongs to a newly built table.
            var converter = new ObjectConverter<T>();
            var table = converter.Convert(source);
            return table.DefaultView;
        }

        /// <summary>
        /// Returns the default <see cref="DataView" /> of a
        /// <see cref="DataTable" />. 
        /// </summary>
        /// <typeparam name="T">The type of sequence.</typeparam>
        /// <param name="dataTable">The table.</param>
        /// <returns>The default <see cref="DataView" /> of the 
        /// <paramref name="dataTable" />.</returns>
        public static DataView AsDataView<T>(this DataTable dataTable)
        {
            // T is not used; the table's default view is returned.
            return dataTable.DefaultView;
        }

        #endregion

        #region AsEnumerable

        /// <summary>
        /// Returns an <see cref="IEnumerable{T}" /> for a given <see cref="DataView" />.
        /// </summary>
        /// <typeparam name="T">The type of sequence.</typeparam>
        /// <param name="source">The sequence of elements.</param>
        /// <returns>A <see cref="IEnumerable{T}" /> for the 
        /// <paramref name="source" /> <see cref="DataView" />.</returns>
        public static IEnumerable<T> AsEnumerable<T>(this DataView source)
        {
            // Only the rows the view shows are read, in the view's sort order.
            var converter = new ObjectConverter<T>();
            return converter.Convert(source);
        }
        #endregion
    }
}
