/*
 * Converts data between worksheet-style arrays, lists and pn.Matrix values. Lists become
 * single-column object arrays, and one column of a double array becomes a list. Two-dimensional
 * arrays become matrices whose Values are stored column by column. Matrices turn back into object
 * arrays, optionally with a leading label column. IsNumericType checks whether a boxed value has
 * one of the built-in numeric types.
 */
using System.Collections.Generic;
using System;

public static class H_Numeric {
    public static bool IsNumericType(this object o) {
        // Only the eleven listed type codes return true, so Boolean, Char and String give false,
        // and a null o throws at GetType.
        switch (Type.GetTypeCode(o.GetType())) {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
            case TypeCode.Decimal:
            case TypeCode.Double:
            case TypeCode.Single:
                return true;
            default:
                return false;
        }
    }

    public static object[,] list_to_column_array(List<double> lst) {
        // Each element is boxed into an n-by-1 object array, and an empty list gives a 0-by-1
        // array.
        var X_value = new object[lst.Count, 1];
        for (int i = 0; i < lst.Count; i++) X_value[i, 0] = lst[i];
        return X_value;
    }

    public static object[,] list_to_column_array(List<int> lst) {
        var X_value = new object[lst.Count, 1];
        for (int i = 0; i < lst.Count; i++) X_value[i, 0] = lst[i];
        return X_value;
    }

    public static object[,] list_to_column_array(List<string> lst) {
        var X_value = new object[lst.Count, 1];
        for (int i = 0; i < lst.Count; i++) X_value[i, 0] = lst[i];
        return X_value;
    }

    public static List<double> array2d_col_to_list_double(double[,] o, int colnum) {
        int nc = o.GetLength(1);

        // A colnum at or beyond the column count returns null instead of a list.
        if (colnum >= nc) return null;

        int nr = o.GetLength(0);

        var x = new List<double>(nr);
        for (int r = 0; r < nr; r++) x.Add(o[r, colnum]);

        return x;
    }

    public static List<int> array2d_col_to_list_int(double[,] o, int colnum) {
        int nc = o.GetLength(1);

        if (colnum >= nc) return null;

        int nr = o.GetLength(0);

        var x = new List<int>(nr);
        // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        for (int r = 0; r < nr; r++) x.Add((int)o[r, colnum]);

        return x;
    }

    public static pn.Matrix<string> array2d_to_bond_matrix(object[,] o) {
        // A null array gives an empty matrix instead of throwing.
        if (o == null) return new pn.Matrix<string>();

        var x = new pn.Matrix<string>();

        x.RowCount = (ulong)o.GetLength(0);
        x.ColumnCount = (ulong)o.GetLength(1);

        // Column-major order: a 2-by-3 array is stored as [0,0], [1,0], [0,1], [1,1], [0,2],
        // [1,2], which is the order bond_matrix_to_array2d_xlabels reads back with the index c *
        // nr + r.
        for (ulong c = 0; c < x.ColumnCount; c++) {
            for (ulong r = 0; r < x.RowCount; r++) {
                x.Values.Add(o[r, c].ToString());
            }
        }

        return x;
    }

    public static pn.Matrix<double> dblArr2dToBondMtx(double[,] o) {
        if (o == null) return new pn.Matrix<double>();

        var x = new pn.Matrix<double>();

        x.RowCount = (ulong)o.GetLength(0);
        x.ColumnCount = (ulong)o.GetLength(1);

        for (ulong c = 0; c < x.ColumnCount; c++) {
            for (ulong r = 0; r < x.RowCount; r++) {
                x.Values.Add(o[r, c]);
            }
        }

        return x;
    }

    public static pn.Matrix<string> strArr2dToBondMtx(string[,] o) {
        if (o == null) return new pn.Matrix<string>();

        var x = new pn.Matrix<string>();

        x.RowCount = (ulong)o.GetLength(0);
        x.ColumnCount = (ulong)o.GetLength(1);

        for (ulong c = 0; c < x.ColumnCount; c++) {
            for (ulong r = 0; r < x.RowCount; r++) {
                x.Values.Add(o[r, c]);
            }
        }

        return x;
    }

    /// <summary>
    /// Reads a matrix's column-by-column Values back into rows and columns.
    /// </summary>
    public static object[,] bond_matrix_to_array2d(pn.Matrix<double> m) {
        // Passes null labels, so shift is 0 and no label column is added.
        return bond_matrix_to_array2d_xlabels(m, null);
    }

    /// <summary>
    /// As bond_matrix_to_array2d, with one more column in front that holds the labels, one per row.
    /// </summary>
    public static object[,] bond_matrix_to_array2d_xlabels<T>(pn.Matrix<T> m, List<string> labels) {
        // When labels are given, shift is 1 and every value moves one column right. If there are
        // fewer labels than rows, the remaining label cells stay null, and any extra labels are
        // ignored.
        int nr = (int)m.RowCount, nc = (int)m.ColumnCount, shift = labels == null ? 0 : 1;

        var x = new object[nr, nc + shift];

        for (int r = 0; r < nr; r++) {
            if (shift == 1 && r < labels.Count) x[r, 0] = labels[r];
            // With nr = 2, the value for row 1, column 2 is Values[2 * 2 + 1], which is Values[5].
            for (int c = 0; c < nc; c++) x[r, c + shift] = m.Values[c * nr + r];
        }

        return x;
    }

}
