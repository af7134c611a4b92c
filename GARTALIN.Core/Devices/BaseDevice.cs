/*
 * Defines the device contract and an abstract base that most device behaviour builds on. The base
 * keeps a registry of features grouped by each feature's concrete runtime type. Lookups by
 * interface or base type scan every group, so one registry serves typed queries such as all
 * IPollingFeature instances. The firmware version is read once through the communication service
 * and cached, and serial number calls go straight to that service. Subclasses add their features,
 * then call EnableAllPolling, and supply name, date, save, reset and restart.
 */
using GARTALIN.Core.Features;
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Features.Interfaces;
using GARTALIN.Core.Services;
using GARTALIN.Core.Updater;

namespace GARTALIN.Core.Devices;

public interface IDevice
{
    public IFirmwareUpdater FirmwareUpdater { get; }
    bool UpdateRequired { get; set; }
    Version GetVersion();
    string GetSerialNumber();
    bool SetSerialNumber(string serialNumber);
    string GetDeviceName();
    bool SetDeviceName(string deviceName);
    DateTime GetManufactureDate();
    bool SetManufactureDate(DateTime manufactureDate);
    void SaveSettings();
    void ResetToFactoryDefaults();
    void SendRestart();
    void Disconnect();
    void AddFeature(IFeature feature);
    bool HasFeature<T>() where T : IFeature;
    T? GetFeature<T>() where T : IFeature;
    IEnumerable<T> GetFeatures<T>() where T : IFeature;
    void EnableAllPolling();
    void DisableAllPolling();
}

public abstract class BaseDevice : IDevice
{
    /// <summary>
    /// Keys come from feature.GetType(), so several instances of the same class share one list; for
    /// example, two input channels end up under a single key.
    /// </summary>
    protected readonly Dictionary<Type, List<IFeature>> _features = [];

    /// <summary>
    /// A version of 0.0.0 means the version has not been read yet, and GetVersion replaces it on
    /// first use; a device that reports 0 is queried again on every call.
    /// </summary>
    protected Version _version = new(0, 0, 0);

    /// <summary>
    ///     Communication Service
    /// </summary>
    protected readonly ICommunicationService _com;

    /// <summary>
    ///     Constructor for the device
    /// </summary>
    protected BaseDevice(ICommunicationService communicationService)
    {
        _com = communicationService;
    }

    /// <inheritdoc />
    public IFirmwareUpdater? FirmwareUpdater { get; set; }
    /// <summary>
    /// Subclasses set this when the firmware is below their minimum, so callers can offer the
    /// updater instead of normal features.
    /// </summary>
    public bool UpdateRequired { get; set; }
    
    /// <inheritdoc />
    public virtual Version GetVersion()
    {
        // A Version built from three parts has Revision -1, and this pattern ignores Revision, so
        // only the sentinel matches.
        if (_version is { Major: 0, Minor: 0, Build: 0 })
        {
            var version = _com.GetFirmwareVersion();
            // The reply packs everything above bit 16 into Major, the next byte into Minor and the
            // low byte into Build, so 0x010203 becomes 1.2.3.
            _version = new Version(version >> 16, (version >> 8) & 0xFF, version & 0xFF);
        }

        return _version;
    }
    
    /// <inheritdoc />
    public virtual string GetSerialNumber()
    {
        return _com.GetSerialNumber();
    }
    
    /// <inheritdoc />
    public virtual bool SetSerialNumber(string serialNumber)
    {
        return _com.SetSerialNumber(serialNumber);
    }
    
    /// <inheritdoc />
    public abstract string GetDeviceName();
    /// <inheritdoc />
    public abstract bool SetDeviceName(string deviceName);
    /// <inheritdoc />
    public abstract DateTime GetManufactureDate();
    /// <inheritdoc />
    public abstract bool SetManufactureDate(DateTime manufactureDate);
    /// <inheritdoc />
    public abstract void SaveSettings();
    /// <inheritdoc />
    public abstract void ResetToFactoryDefaults();
    /// <inheritdoc />
    public abstract void SendRestart();

    /// <inheritdoc />
    public virtual void Disconnect()
    {
        // Only stops polling here; UsbDevice.SendRestart relies on this to stop polling before the
        // restart command.
        DisableAllPolling();
    }
    
    /// <summary>
    ///     Add a feature to the device
    /// </summary>
    public void AddFeature(IFeature feature)
    {
        var type = feature.GetType();
        // The list for a type is created the first time an instance of that type is added; later
        // instances are appended, and duplicates are not checked.
        if (!_features.ContainsKey(type)) _features[type] = [];
        _features[type].Add(feature);
    }

    /// <summary>
    ///     Check if the device has a feature
    /// </summary>
    public bool HasFeature<T>() where T : IFeature
    {
        // Matches only the exact concrete type used as a key, so asking for an interface such as
        // IPollingFeature returns false even when implementing features exist. GetFeature and
        // GetFeatures match assignable types instead.
        return _features.TryGetValue(typeof(T), out var features) && features.Any();
    }

    /// <summary>
    ///     Get a feature from the device
    /// </summary>
    public T? GetFeature<T>() where T : IFeature
    {
        // Returns the first assignable feature across all groups, or default when none match,
        // which is null for reference types.
        return _features.Values.SelectMany(f => f).OfType<T>().FirstOrDefault();
    }

    /// <summary>
    ///     Start all polling features
    /// </summary>
    public virtual void EnableAllPolling()
    {
        // GetFeatures is enumerated lazily during this loop, so StartPolling must not add
        // features, or the dictionary changes while it is being enumerated.
        foreach (var feature in GetFeatures<IPollingFeature>()) feature.StartPolling();
    }

    /// <summary>
    ///     Stop all polling features
    /// </summary>
    public virtual void DisableAllPolling()
    {
        foreach (var feature in GetFeatures<IPollingFeature>()) feature.StopPolling();
    }

    /// <summary>
    ///     Get all features of a specific type
    /// </summary>
    public IEnumerable<T> GetFeatures<T>() where T : IFeature
    {
        // The result is lazy: it reflects features added after the call until it is enumerated.
        return _features.Values.SelectMany(f => f).OfType<T>();
    }
}
