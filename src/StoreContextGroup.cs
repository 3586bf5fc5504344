/*
 * Declares the store screen group, where three uids share one StoreContext class and differ only
 * in the Subcontext they pass, and a fourth uid opens the character upgrade menu. The constructor
 * registers the uids, and CreateContext builds a new context for a uid when the base group
 * requests it.
 */
using System;
using GameFlowSystem;

public class StoreContextGroup : ContextGroup
{
    public StoreContextGroup(Domain domain) : base(domain)
    {
        RegisterContextUid((uint)ContextUid.Store);
        RegisterContextUid((uint)ContextUid.Store_BuySoftCurrency);
        RegisterContextUid((uint)ContextUid.Store_BuyHardCurrency);
        RegisterContextUid((uint)ContextUid.CharacterUpgradeMenu);
    }

    public enum ContextUid : uint
    {
        Store = 1,
        Store_BuySoftCurrency,
        Store_BuyHardCurrency,
        CharacterUpgradeMenu
    }

    /// <summary>
    /// Store_BuySoftCurrency (2) and Store_BuyHardCurrency (3) give the same context class as Store
    /// (1), with SoftCurrency or HardCurrency in place of Default. Any value other than 1–4 throws.
    /// </summary>
    protected override Context CreateContext(uint aContextUid)
    {
        switch ((ContextUid)aContextUid)
        {
            case ContextUid.Store:
                return new StoreContext(Domain, StoreContext.Subcontext.Default);
            case ContextUid.Store_BuySoftCurrency:
                return new StoreContext(Domain, StoreContext.Subcontext.SoftCurrency);
            case ContextUid.Store_BuyHardCurrency:
                return new StoreContext(Domain, StoreContext.Subcontext.HardCurrency);
            case ContextUid.CharacterUpgradeMenu:
                return new CharacterUpgradeContext(Domain);
        }

        throw new InvalidOperationException("Invalid context uid");
    }
}
