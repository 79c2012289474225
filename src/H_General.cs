/*
 * Small helpers shared by the add-in: random identifiers, short sheet names made from free text,
 * one Consolas 10-point font across a whole control tree, common window title and icon settings,
 * and opening a web page.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

public static class H_General {
    public static string GenerateUuid() {
        // The "N" format gives 32 hex digits with no hyphens.
        return Guid.NewGuid().ToString("N");
    }

    public static string CreateSheetName(string s) {
        // Drops underscores and every non-word character, then keeps at most six characters, so
        // "a-b_c d12345" becomes "abcd12345" and then "abcd12".
        var cleaned = Regex.Replace(s, @"[\W_]+", "");
        return cleaned.Substring(0, Math.Min(6, cleaned.Length));
    }

    public static void SetAllControlsFont(Control.ControlCollection ctrls) {
        foreach (Control ctrl in ctrls) {
            // Children are handled before their parent, so every nested control gets the font as
            // well.
            if (ctrl.Controls != null) H_General.SetAllControlsFont(ctrl.Controls); //recurse into child controls
            ctrl.Font = new Font("Consolas", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
        }
    }

    public static void SetTitleBars(Form form) {
        form.Text = "Parietal";
        form.Icon = parietal.Properties.Resources.pn_icon_symmetric;
        form.ShowIcon = true;
        form.StartPosition = FormStartPosition.CenterScreen;
    }


    public static void VisitLink() {
        System.Diagnostics.Process.Start("https://docs.talbelor.com");
    }
}
