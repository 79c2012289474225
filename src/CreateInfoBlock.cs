/*
 * Builds a two-column table of label and value cells: six fixed rows (kind, source, method,
 * transaction id, engine CPU time with "ms" appended, current UTC time), then one "warn" row for
 * each warning.
 */
using System;
using System.Collections.Generic;

public static class CreateInfoBlock {
    public static Object[,] Run(
        string kind,
        string source,
        string method,
        string txn_id,
        string engine_cpu_time,
        List<string> warnings
    ) {
        // Two warnings give an 8-by-2 array, with the warnings in rows 6 and 7.
        var x = new object[6 + warnings.Count, 2];

        x[0, 0] = "type";
        x[0, 1] = kind;

        x[1, 0] = "source";
        x[1, 1] = source;

        x[2, 0] = "method";
        x[2, 1] = method;

        x[3, 0] = "txn id";
        x[3, 1] = txn_id;

        x[4, 0] = "engine cpu";
        x[4, 1] = engine_cpu_time + "ms";

        x[5, 0] = "utc";
        x[5, 1] = DateTime.UtcNow.ToString();

        int idx = 6;
        foreach (var w in warnings) {
            x[idx, 0] = "warn";
            x[idx, 1] = w;

            idx++;
        }

        return x;
    }
}
