/*
 * Wraps a RoleActionAccount so it can be loaded by number, reloaded and written back, and so its
 * action type can be read. Load saves any loaded record first, then refills it from the given ID
 * or the remembered one.
 */
using System;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.Base.Forms;
using GalviDex.ZendaVia.WTEntities;
using GalviDex.ZendaVia.Logistics;

public class WTRoleActionAccount
{

    public RoleActionAccount CurrentRoleActionAccount;
    /// <summary>
    /// Keeps the last ID passed to Load, so a call with no argument reloads the same record.
    /// </summary>
    object MID = null;

    public WTRoleActionAccount()
    {
        CurrentRoleActionAccount = new RoleActionAccount(WTApplication.WTDP);
    }


    public bool Load(object ID = null)
    {
        if (Loaded())
        {
            Update();
        }
        if (ID == null)
        {
            // No ID was given now or before, so an error is shown and nothing is filled.
            if (MID == null)
            {
                WTForms.ShowErrorMessageBox(WTLanguage.GetDefaultInstance().GetMsg(186), null);
                return false;
            }
        }
        else
        {
            MID = ID;
        }
        CurrentRoleActionAccount.Nr = Convert.ToInt32(MID);
        CurrentRoleActionAccount.FillData(false);

        return true;
    }

    public WTActionType WTActionType
    {
        get
        {
            // Each read builds and loads a new WTActionType; it returns null while nothing is
            // loaded.
            WTActionType actionType = new WTActionType();
            if (Loaded())
            {
                actionType.Load(CurrentRoleActionAccount.ActionTypeNr, 0);
                return actionType;
            }
            return null;
        }
    }

    public void Update()
    {
        if (CurrentRoleActionAccount.Loaded)
            CurrentRoleActionAccount.DBUpdate();
    }

    public bool Loaded()
    {
        return CurrentRoleActionAccount.Loaded;
    }
}
