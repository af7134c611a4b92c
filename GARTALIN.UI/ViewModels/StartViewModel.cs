/*
 * Tracks the device list and the user's selection on the start screen, and connects to the chosen
 * device. It listens for list changes from the shared device manager, keeps IsDeviceAvailable in
 * step and clamps the remembered index when the list shrinks. The view reports selection through
 * DeviceSelectionChanged, and ConnectToDevice passes the stored index on only while a selection is
 * active.
 */
using Avalonia.Controls;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.UI.Views;
using ReactiveUI;
using Serilog;
using System;
using Avalonia.Controls.ApplicationLifetimes;
using GARTALIN.Controls;

namespace GARTALIN.UI.ViewModels;

public class StartViewModel : ViewModelBase
{
    private DeviceManager _deviceManager;
    private bool _isDeviceSelected;
    private bool _isDeviceAvailable;

    public DeviceManager DeviceManager => _deviceManager;

    public bool IsDeviceSelected
    {
        get => _isDeviceSelected;
        set => this.RaiseAndSetIfChanged(ref _isDeviceSelected, value);
    }

    public bool IsDeviceAvailable
    {
        get => _isDeviceAvailable;
        set => this.RaiseAndSetIfChanged(ref _isDeviceAvailable, value);
    }

    /// <summary>
    /// -1 means no device has been chosen, and ConnectToDevice does nothing while it holds.
    /// </summary>
    private int _selectedDeviceIndex = -1;

    public StartViewModel()
    {
        _deviceManager = DeviceManager.Instance;
        _deviceManager.OnListChanged += DeviceListChanged;
        IsDeviceAvailable = _deviceManager.AvailableDevices.Count > 0;
    }

    private void DeviceListChanged()
    {
        if (_deviceManager.AvailableDevices.Count == 0)
        {
            IsDeviceSelected = false;
            IsDeviceAvailable = false;
            _selectedDeviceIndex = -1;
            return;
        }

        // If the list shrank below the stored index, the index moves to the last entry; for
        // example, index 3 with two devices becomes 1.
        if (_selectedDeviceIndex >= _deviceManager.AvailableDevices.Count)
        {
            _selectedDeviceIndex = _deviceManager.AvailableDevices.Count - 1;
        }

        IsDeviceAvailable = true;
    }

    public void DeviceSelectionChanged(int index)
    {
        // -1 clears the selection flag but leaves the stored index alone, and the flag alone is
        // enough to block connecting.
        if (index == -1)
        {
            IsDeviceSelected = false;
            return;
        }

        _selectedDeviceIndex = index;
        IsDeviceSelected = true;
    }

    public void ConnectToDevice()
    {
        if (_selectedDeviceIndex == -1 || !IsDeviceSelected)
        {
            return;
        }

        _deviceManager.ConnectToDeviceAtIndex(_selectedDeviceIndex);
    }
}
