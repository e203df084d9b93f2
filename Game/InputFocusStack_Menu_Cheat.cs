/*
 * Adds a debug GUI section that lists the focus stack from top to bottom, marking the focused
 * entry with an asterisk. It can also toggle a list of each menu focuser's registered buttons. As
 * part of the partial class, it can read registeredButtons of every menu instance.
 */
using TordeRel;
using TordeRel.CheatGui;
using UnityEngine;
using Cursor = TordeRel.CheatGui.Cursor;

public partial class InputFocusStack_Menu
{
    /// <summary>
    /// Per-instance toggle flipped by the GUI button.
    /// </summary>
    bool showButtons;

    [CheatGuiCustomContent]
    Cursor ShowFocusStack(Cursor cursor, bool isRenderingPass)
    {
        var r = cursor.Allocate(CheatGui.lineHeight);
        if (GUI.Button(r, "Show/Hide registered Buttons"))
        {
            showButtons = !showButtons;
        }


        r = cursor.Allocate(CheatGui.lineHeight);
        GUI.Label(r, string.Format("Registered Input Focuser ({0})", inputFocusers.Count));

        // Walks backwards so the top of the stack, the list's last entry, is shown first.
        for (int i = (inputFocusers.Count - 1); i >= 0; i--)
        {
            r = cursor.Allocate(CheatGui.lineHeight);
            InputFocusStack_Base focuser = inputFocusers[i];
            GUI.Label(r, string.Format("{0}{1} ({2})", focuser.HasFocus ? "*" : " ", focuser.name, focuser.GetType()));
            if (showButtons)
            {
                var menu = focuser as InputFocusStack_Menu;
                if (menu != null)
                {
                    for (int k = 0; k < menu.registeredButtons.Count; k++)
                    {
                        r = cursor.Allocate(CheatGui.lineHeight);
                        // Indents button names under their focuser.
                        r.x += 20;
                        r.width -= 20;
                        var registeredButton = menu.registeredButtons[k];
                        GUI.Label(r, string.Format("{0}", registeredButton.button.gameObject.name));
                    }
                }
            }
        }
        return cursor;
    }
}
