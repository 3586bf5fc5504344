/*
 * The player's inventory: soft currency (coins), hard currency, the four consumables, the coin
 * and crate doublers (with the "one doubled crate left" flag), the starter pack flag and the id
 * of a real-money purchase still being processed. Every change either writes the "Inventory"
 * player settings file at once or sets NeedToSave, which GameManager's save ladder honours.
 * Amounts never go below 0. Listeners get the new total after each change.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A lazily created singleton whose constructor loads the saved file once, on the first access to
/// Instance. Each currency or consumable change clamps the total, may log the actual difference,
/// then goes through Changed. Changed either writes at once or raises NeedToSave, and then calls
/// that quantity's listeners. The doubler setters go through Changed with no listeners. The
/// partial-crate, starter-pack and purchase-id setters only raise NeedToSave and notify nobody.
/// WriteToFile always writes a full snapshot of every field and clears the flag, and LoadFromFile
/// reads the same keys back.
/// </summary>
public class InventoryManager
{
    /// <summary>
    /// Both WriteToFile and LoadFromFile use this name with the player settings directory, so
    /// renaming it loses the existing save.
    /// </summary>
    private const string FILE_NAME = "Inventory";

    /// <summary>Called with the new total after a currency or consumable changes.</summary>
    public delegate void QuantityChangedHandler(int amount);

    /// <summary>
    /// These stay at 0, false or null when no file exists, and are the values the first WriteToFile
    /// would write.
    /// </summary>
    private int _softCurrency;
    private int _hardCurrency;
    private int _energyDrinkQty;
    private int _rewindQty;
    private int _teleportQty;
    private int _takeTwoQty;
    private bool _hasCoinsDoubler;
    private bool _hasCrateDoubler;
    private bool _hasCrateDoublerPartial;
    private bool _purchasedStarterPack;
    private string _lastPurchaseId;

    /// <summary>
    /// Each quantity has one multicast handler, which is null while no listener is added; the
    /// doublers and flags have none.
    /// </summary>
    private QuantityChangedHandler _onSoftCurrencyChanged;
    private QuantityChangedHandler _onHardCurrencyChanged;
    private QuantityChangedHandler _onEnergyDrinkQtyChanged;
    private QuantityChangedHandler _onRewindQtyChanged;
    private QuantityChangedHandler _onTeleportQtyChanged;
    private QuantityChangedHandler _onTakeTwoQtyChanged;

    /// <summary>True while a change waits to be written by WriteToFile.</summary>
    public bool NeedToSave { get; private set; }

    private InventoryManager()
    {
        LoadFromFile();
    }

    private static InventoryManager _instance;

    public static InventoryManager Instance
    {
        get
        {
            // Built on first use, which is also when the file is read; later calls return the same
            // object.
            if (_instance == null)
            {
                _instance = new InventoryManager();
            }
            return _instance;
        }
    }

    #region Currencies

    public int GetTotalSoftCurrency() { return _softCurrency; }

    public int GetTotalHardCurrency() { return _hardCurrency; }

    /// <summary>
    /// Adds amount coins (negative spends). With applyCoinsDoubler a gain is doubled while the
    /// coin doubler is owned (rings, course and goal rewards). itemId and source (an analytics tag)
    /// name the cause in the log.
    /// </summary>
    public void AdjustSoftCurrency(int amount, string itemId, string source, bool applyCoinsDoubler = false, bool saveNow = true)
    {
        // Only gains are doubled: 15 coins with the doubler become 30, while a spend of -20 stays
        // -20.
        if (applyCoinsDoubler && amount > 0 && _hasCoinsDoubler)
        {
            amount *= 2;
        }

        // The total from before is kept so the log shows the real change after clamping: with 10
        // coins, amount -25 leaves 0 and logs -10.
        int before = _softCurrency;
        _softCurrency = Math.Max(0, _softCurrency + amount);
        // A null source only silences the log; the save and the listeners below still run, even
        // for an amount of 0.
        if (amount != 0 && source != null)
        {
            // The format prints gains with a plus sign and losses with a minus sign.
            Logger.Log(string.Format("Inventory: soft currency {0:+0;-0} ({1}, {2})", _softCurrency - before, itemId, source));
        }
        Changed(saveNow, _onSoftCurrencyChanged, _softCurrency);
    }

    /// <summary>Adds amount hard currency (negative spends); see AdjustSoftCurrency.</summary>
    public void AdjustHardCurrency(int amount, string itemId, string source, bool saveNow = true)
    {
        // Same clamp and logging as soft currency, but no doubler applies here.
        int before = _hardCurrency;
        _hardCurrency = Math.Max(0, _hardCurrency + amount);
        if (amount != 0 && source != null)
        {
            Logger.Log(string.Format("Inventory: hard currency {0:+0;-0} ({1}, {2})", _hardCurrency - before, itemId, source));
        }
        Changed(saveNow, _onHardCurrencyChanged, _hardCurrency);
    }

    /// <summary>
    /// Adding to a null handler creates it, and removing the last listener makes it null again,
    /// which Changed tests for.
    /// </summary>
    public void AddSoftCurrencyChangedListener(QuantityChangedHandler listener) { _onSoftCurrencyChanged += listener; }

    public void RemoveSoftCurrencyChangedListener(QuantityChangedHandler listener) { _onSoftCurrencyChanged -= listener; }

    public void AddHardCurrencyChangedListener(QuantityChangedHandler listener) { _onHardCurrencyChanged += listener; }

    public void RemoveHardCurrencyChangedListener(QuantityChangedHandler listener) { _onHardCurrencyChanged -= listener; }

    #endregion

    #region Consumables

    public int GetEnergyDrinkQty() { return _energyDrinkQty; }

    public int GetRewindQty() { return _rewindQty; }

    public int GetTeleportQty() { return _teleportQty; }

    public int GetTakeTwoQty() { return _takeTwoQty; }

    public void AdjustEnergyDrink(int delta, bool saveNow = true)
    {
        // Clamped at 0: with 1 drink, a delta of -3 leaves 0.
        _energyDrinkQty = Math.Max(0, _energyDrinkQty + delta);
        Changed(saveNow, _onEnergyDrinkQtyChanged, _energyDrinkQty);
    }

    public void AdjustRewind(int delta, bool saveNow = true)
    {
        _rewindQty = Math.Max(0, _rewindQty + delta);
        Changed(saveNow, _onRewindQtyChanged, _rewindQty);
    }

    public void AdjustTeleport(int delta, bool saveNow = true)
    {
        _teleportQty = Math.Max(0, _teleportQty + delta);
        Changed(saveNow, _onTeleportQtyChanged, _teleportQty);
    }

    public void AdjustTakeTwo(int delta, bool saveNow = true)
    {
        _takeTwoQty = Math.Max(0, _takeTwoQty + delta);
        Changed(saveNow, _onTakeTwoQtyChanged, _takeTwoQty);
    }

    public void AddEnergyDrinkQtyChangedListener(QuantityChangedHandler listener) { _onEnergyDrinkQtyChanged += listener; }

    public void RemoveEnergyDrinkQtyChangedListener(QuantityChangedHandler listener) { _onEnergyDrinkQtyChanged -= listener; }

    public void AddRewindQtyChangedListener(QuantityChangedHandler listener) { _onRewindQtyChanged += listener; }

    public void RemoveRewindQtyChangedListener(QuantityChangedHandler listener) { _onRewindQtyChanged -= listener; }

    public void AddTeleportQtyChangedListener(QuantityChangedHandler listener) { _onTeleportQtyChanged += listener; }

    public void RemoveTeleportQtyChangedListener(QuantityChangedHandler listener) { _onTeleportQtyChanged -= listener; }

    public void AddTakeTwoQtyChangedListener(QuantityChangedHandler listener) { _onTakeTwoQtyChanged += listener; }

    public void RemoveTakeTwoQtyChangedListener(QuantityChangedHandler listener) { _onTakeTwoQtyChanged -= listener; }

    #endregion

    #region Doublers, packs and purchases

    public bool GetHasCoinsDoubler() { return _hasCoinsDoubler; }

    public void AddCoinsDoubler(bool saveNow)
    {
        _hasCoinsDoubler = true;
        // The null handler means only the save path runs.
        Changed(saveNow, null, 0);
    }

    public bool GetHasCrateDoubler() { return _hasCrateDoubler; }

    public void AddCrateDoubler(bool saveNow)
    {
        _hasCrateDoubler = true;
        Changed(saveNow, null, 0);
    }

    /// <summary>True when one doubled crate pick of a season end is still to be opened.</summary>
    public bool GetHasCrateDoublerPartial() { return _hasCrateDoublerPartial; }

    public void SetCrateDoublerPartial(bool partial)
    {
        // Unlike the Adjust and Add methods, this never writes by itself; the value reaches disk
        // only at the next WriteToFile.
        _hasCrateDoublerPartial = partial;
        NeedToSave = true;
    }

    public bool IsPurchasedStarterPack() { return _purchasedStarterPack; }

    public void SetPurchaseStarterPack()
    {
        _purchasedStarterPack = true;
        NeedToSave = true;
    }

    /// <summary>The real-money item whose purchase is not finished yet (null when none).</summary>
    public string GetLastPurchaseID() { return _lastPurchaseId; }

    public void SetLastPurchaseID(string itemId)
    {
        // Passing null clears the pending purchase; it is saved as an empty value and read back as
        // null.
        _lastPurchaseId = itemId;
        NeedToSave = true;
    }

    #endregion

    #region Saving

    private void Changed(bool saveNow, QuantityChangedHandler listeners, int newValue)
    {
        // The write happens before the listeners run, so a listener that throws does not undo or
        // skip the save.
        if (saveNow)
        {
            WriteToFile();
        }
        else
        {
            // The flag stays raised until some WriteToFile call, whichever change triggers it.
            NeedToSave = true;
        }

        if (listeners != null)
        {
            listeners(newValue);
        }
    }

    /// <summary>Writes the whole inventory, one "Key=Value" line per entry.</summary>
    public void WriteToFile()
    {
        // Every entry is written on every save, so one call also stores changes that were only
        // flagged earlier.
        StringBuilder builder = new StringBuilder();
        builder.Append("SoftCurrency=").Append(_softCurrency).Append('\n');
        builder.Append("HardCurrency=").Append(_hardCurrency).Append('\n');
        builder.Append("EnergyDrink=").Append(_energyDrinkQty).Append('\n');
        builder.Append("Rewind=").Append(_rewindQty).Append('\n');
        builder.Append("Teleport=").Append(_teleportQty).Append('\n');
        builder.Append("TakeTwo=").Append(_takeTwoQty).Append('\n');
        builder.Append("CoinsDoubler=").Append(_hasCoinsDoubler ? 1 : 0).Append('\n');
        builder.Append("CrateDoubler=").Append(_hasCrateDoubler ? 1 : 0).Append('\n');
        builder.Append("CrateDoublerPartial=").Append(_hasCrateDoublerPartial ? 1 : 0).Append('\n');
        builder.Append("StarterPack=").Append(_purchasedStarterPack ? 1 : 0).Append('\n');
        // Null cannot be written, so it becomes an empty value, which LoadFromFile turns back into
        // null.
        builder.Append("LastPurchaseID=").Append(_lastPurchaseId ?? string.Empty).Append('\n');
        FileHandler.Instance.SaveTo(FILE_NAME, builder.ToString(), FileHandler.DirectoryType.ePlayerSettings, true);
        // This runs only once SaveTo has returned; if SaveTo throws, NeedToSave stays true.
        NeedToSave = false;
    }

    private void LoadFromFile()
    {
        List<string> lines = FileHandler.Instance.ReadFrom(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
        // Without a file every field keeps its default, and nothing is written until the first
        // change.
        if (lines == null)
        {
            return;
        }

        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string line in lines)
        {
            int separator = line.IndexOf('=');
            // A line with no '=' or one starting with '=' is skipped. The value keeps everything
            // after the first '=', so "A=b=c" gives "b=c". A repeated key keeps its last value.
            if (separator > 0)
            {
                values[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }

        // A key that is missing or unreadable gives 0, so an older file without a newer key still
        // loads.
        _softCurrency = ReadInt(values, "SoftCurrency");
        _hardCurrency = ReadInt(values, "HardCurrency");
        _energyDrinkQty = ReadInt(values, "EnergyDrink");
        _rewindQty = ReadInt(values, "Rewind");
        _teleportQty = ReadInt(values, "Teleport");
        _takeTwoQty = ReadInt(values, "TakeTwo");
        _hasCoinsDoubler = ReadInt(values, "CoinsDoubler") != 0;
        _hasCrateDoubler = ReadInt(values, "CrateDoubler") != 0;
        _hasCrateDoublerPartial = ReadInt(values, "CrateDoublerPartial") != 0;
        _purchasedStarterPack = ReadInt(values, "StarterPack") != 0;
        string lastPurchaseId;
        _lastPurchaseId = values.TryGetValue("LastPurchaseID", out lastPurchaseId) && lastPurchaseId.Length > 0 ? lastPurchaseId : null;
    }

    private static int ReadInt(Dictionary<string, string> values, string key)
    {
        string text;
        int value;
        // Negative and non-numeric text both read as 0: "Rewind=-3" and "Rewind=abc" each give 0.
        // For the flags, "CoinsDoubler=2" reads as true, but "CoinsDoubler=-1" is clamped to 0 and
        // reads as false.
        return values.TryGetValue(key, out text) && int.TryParse(text, out value) ? Math.Max(0, value) : 0;
    }

    #endregion
}
