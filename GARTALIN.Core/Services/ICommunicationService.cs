/*
 * Transport contract used by devices for connection, identity reads, restart, and protocol
 * messages. Messages carry short arrays, and each reply fills an array the caller allocates at the
 * size it expects, such as 16 shorts for a device name or 2 for a date. Devices here check only
 * for Success.
 */
namespace GARTALIN.Core.Services;

public interface ICommunicationService
{
    public bool ConnectToDevice(int index);
    public bool IsConnected();
    public void DeviceDisconnected();
    
    public int GetFirmwareVersion();
    public string GetSerialNumber();
    public bool SetSerialNumber(string serialNumber);
    public MessageStatus SendMessage(DeviceProtocol protocol);
    public MessageStatus SendMessage(DeviceProtocol protocol, short[] param);
    public MessageStatus SendMessageWithReply(DeviceProtocol protocol, short[] reply);
    public MessageStatus SendMessageWithReply(DeviceProtocol protocol, short[] param, short[] reply);
    void SendRestart();
}

public enum MessageStatus
{
    Success = 0,
    InvalidProtocol = 1,
    InvalidReply = 2,
    UnknownError = 65535,

    /// <summary>
    /// NoDevice is the only negative status; every status other than Success is treated as failure
    /// by these callers.
    /// </summary>
    NoDevice = -1
}
