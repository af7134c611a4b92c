// Stand-in for the amplifier behind the maker's USB.Core library (neither is available here): one
// simulated unit (vendor 0x2485, product 0x5165) that keeps its state, so the project's own USB code
// runs for real. It stores what each SET command sends and answers the matching GET with it (the GET
// reply is the SET parameters less the key words), reports version, serial, name and manufacture date,
// resets its settings, reboots on 9393, flashes firmware files and reports levels, temperature and
// DIP switches from its state.
// Settings: GARTALIN_SIM_UNIT = 1|0 (unit present, default 1); GARTALIN_SIM_FIRMWARE = the firmware
// version it reports, e.g. 1.05 or 0.12 (default 0.14). Tests set the same through the static members.
using System.Text.RegularExpressions;
using USB.Core.Enums;

namespace USB.Core.Devices;

public static class SimulatedUnit
{
    public const ushort VENDOR_ID = 0x2485;
    public const ushort PRODUCT_ID = 0x5165;
    public const string MANUFACTURER = "GARTALIN";
    public const string PRODUCT = "MZ140DX";
    public const string DEFAULT_SERIAL = "GTL140DX-000001";
    public const string DEFAULT_NAME = "MZ140DX";
    private const string DEFAULT_FIRMWARE = "0.14";

    // Command codes (GARTALIN.Core.DeviceProtocol).
    private const int GET_TEMP = 9192, GET_REARPANEL = 9193, GET_LEVELS = 9194;
    private const int SET_TESTMODE = 9292, SET_TESTVALUE = 9293;
    private const int GET_EQ_INPUTUSERINFO = 9204, GET_EQ_OUTUSERINFO = 9207;
    private const int GET_VERSION = 9392, RESET = 9393, SET_SERIAL = 9397, RESET_USER = 9402, RESET_EQ = 9403, GET_SERIAL = 9404;
    private const int INPUT_EQ_BANDS = 8, OUTPUT_EQ_BANDS = 15;

    /// <summary>
    /// SET command → the GET command that reads it back, and how many leading words are the key
    /// (nothing, the channel, or channel and band).
    /// </summary>
    private static readonly Dictionary<int, (int Get, int KeyLength)> _setToGet = new()
    {
        [9294] = (9195, 1), // input gain
        [9295] = (9196, 1), // input delay/phase
        [9296] = (9197, 1), // output delay/phase
        [9298] = (9199, 1), // input compressor
        [9299] = (9200, 1), // output peak limiter
        [9300] = (9201, 1), // output RMS limiter
        [9301] = (9202, 1), // output limiter mode
        [9302] = (9203, 1), // input high-pass filter
        [9303] = (9204, 1), // input EQ on/off
        [9304] = (9205, 2), // input EQ band
        [9305] = (9206, 1), // output crossover
        [9306] = (9207, 1), // output EQ on/off
        [9307] = (9208, 2), // output EQ band
        [9308] = (9209, 1), // input source
        [9309] = (9210, 0), // power sharing
        [9399] = (9398, 0), // device name
        [9401] = (9400, 0), // manufacture date
    };

    private static readonly short[] FLAT_BAND = [0, 17530, 0, 16256, 0, 0, 0];           // flat, 1000 Hz, Q 1, 0 dB
    private static readonly short[] HPF_BAND = [2, 17096, 0, 16180, -524, 0, 0];          // HP2, 100 Hz, Q 0.707

    private static readonly object _lock = new();
    // Stored replies, keyed by GET command and key words.
    private static readonly Dictionary<string, short[]> _settings = new();
    private static string _pendingSerial = "";
    private static Version? _pendingFirmware;
    private static bool _present;
    private static bool _rebooting;
    private static int _bootCount;
    private static int _rebootGeneration;

    /// <summary>
    /// Raised (on the caller's thread) whenever the unit appears or disappears on the bus.
    /// </summary>
    internal static event Action? BusChanged;

    static SimulatedUnit()
    {
        Reset();
    }

    /// <summary>
    /// Whether the unit is plugged in. Setting it plugs or unplugs the unit.
    /// </summary>
    public static bool Present
    {
        get { lock (_lock) return _present; }
        set
        {
            lock (_lock)
            {
                if (_present == value) return;
                _present = value;
            }
            BusChanged?.Invoke();
        }
    }

    /// <summary>True while the unit is plugged in and not rebooting.</summary>
    public static bool Online
    {
        get { lock (_lock) return _present && !_rebooting; }
    }

    /// <summary>Firmware version the unit runs; major and minor are reported.</summary>
    public static Version Firmware { get; set; } = new(0, 14);

    /// <summary>Serial number, the same in the USB descriptor and in the USB_GETSERIAL reply.</summary>
    public static string Serial { get; set; } = DEFAULT_SERIAL;

    /// <summary>Raw temperature word (128 ≈ 25 °C).</summary>
    public static short Temperature { get; set; }

    /// <summary>Rear panel DIP switch word.</summary>
    public static short DipSwitches { get; set; }

    /// <summary>Raw levels [in0, in1, out0, out1]; dB = raw − 58, 0 = silence.</summary>
    public static short[] Levels { get; set; } = new short[4];

    /// <summary>How long a reboot keeps the unit off the bus.</summary>
    public static int RebootDelayMs { get; set; } = 1500;

    /// <summary>Pause between the progress steps of a firmware update.</summary>
    public static int FlashStepDelayMs { get; set; } = 50;

    /// <summary>Last front panel test mode and value sent.</summary>
    public static short TestMode { get; private set; }
    public static short TestValue { get; private set; }

    /// <summary>How many times the unit has started since the last Reset.</summary>
    public static int BootCount
    {
        get { lock (_lock) return _bootCount; }
    }

    /// <summary>
    /// Back to a fresh unit: settings, name, serial and date as shipped, firmware and presence from the
    /// settings (environment variables).
    /// </summary>
    public static void Reset()
    {
        lock (_lock)
        {
            _settings.Clear();
            _pendingSerial = "";
            _pendingFirmware = null;
            _rebooting = false;
            _rebootGeneration++;
            _bootCount = 0;
            Serial = DEFAULT_SERIAL;
            Firmware = Version.Parse(Setting("GARTALIN_SIM_FIRMWARE", DEFAULT_FIRMWARE));
            Temperature = 128;
            DipSwitches = 0;
            Levels = [0, 0, 0, 0];
            TestMode = 0;
            TestValue = 0;
            Store(9398, [], TextToWords(DEFAULT_NAME.PadRight(16), 16));
            Store(9400, [], [2024, 6]);
        }
        lock (_lock) _present = Setting("GARTALIN_SIM_UNIT", "1") != "0";
        BusChanged?.Invoke();
    }

    /// <summary>
    /// Runs one command; returns its status and, for a GET, the reply words.
    /// </summary>
    internal static (Status Status, short[]? Reply) Execute(int command, short[]? param)
    {
        param ??= [];
        lock (_lock)
        {
            if (!(_present && !_rebooting))
                return (Status.NoDevice, null);

            switch (command)
            {
                case GET_TEMP: return (Status.OK, [Temperature]);
                case GET_REARPANEL: return (Status.OK, [DipSwitches]);
                case GET_LEVELS: return (Status.OK, (short[])Levels.Clone());
                case GET_VERSION: return (Status.OK, [(short)Firmware.Major, (short)Firmware.Minor]);
                case GET_SERIAL: return (Status.OK, TextToWords(Serial, 32));
                case SET_SERIAL:
                    _pendingSerial = WordsToText(param).TrimEnd('\0');
                    return (Status.OK, null);
                case SET_TESTMODE:
                    TestMode = param.FirstOrDefault();
                    return (Status.OK, null);
                case SET_TESTVALUE:
                    TestValue = param.FirstOrDefault();
                    return (Status.OK, null);
                case RESET_USER:
                    RemoveSettings(code => code is (>= 9195 and <= 9202) or 9209 or 9210);
                    return (Status.OK, null);
                case RESET_EQ:
                    RemoveSettings(code => code is >= 9203 and <= 9208);
                    return (Status.OK, null);
                case RESET:
                    Reboot();
                    return (Status.OK, null);
            }

            if (_setToGet.TryGetValue(command, out var pair))
            {
                if (param.Length < pair.KeyLength)
                    return (Status.Error, null);
                short[] key = param[..pair.KeyLength];
                short[] value = param[pair.KeyLength..];
                // EQ on/off is read back with the unit's own band count.
                if (pair.Get == GET_EQ_INPUTUSERINFO || pair.Get == GET_EQ_OUTUSERINFO)
                    value = [value.FirstOrDefault(), (short)(pair.Get == GET_EQ_INPUTUSERINFO ? INPUT_EQ_BANDS : OUTPUT_EQ_BANDS)];
                Store(pair.Get, key, value);
                return (Status.OK, null);
            }

            foreach (var (get, keyLength) in _setToGet.Values)
            {
                if (get != command)
                    continue;
                if (param.Length < keyLength)
                    return (Status.Error, null);
                if (_settings.TryGetValue(Key(get, param[..keyLength]), out var stored))
                    return (Status.OK, (short[])stored.Clone());
                return (Status.OK, DefaultReply(get));
            }

            return (Status.UnknownCommand, null);
        }
    }

    /// <summary>
    /// Flashes a firmware image, blocking, with progress from 0 to 1. The version is taken from the file
    /// name (e.g. MZ140DX_0.14.0.bin) and runs from the next reboot. Throws if the file can't be read or
    /// is empty.
    /// </summary>
    internal static void Flash(string filePath, Action<IProgramUpdateInfo> progress)
    {
        byte[] image = File.ReadAllBytes(filePath);
        if (image.Length == 0)
            throw new InvalidDataException("Empty firmware image: " + filePath);

        const int steps = 20;
        for (int i = 0; i <= steps; i++)
        {
            if (!Online)
                throw new IOException("Unit lost during firmware update.");
            progress?.Invoke(new ProgramUpdateInfo((float)i / steps));
            if (i < steps && FlashStepDelayMs > 0)
                Thread.Sleep(FlashStepDelayMs);
        }

        var match = Regex.Matches(Path.GetFileNameWithoutExtension(filePath), @"\d+\.\d+(\.\d+)?").LastOrDefault();
        if (match != null)
        {
            lock (_lock) _pendingFirmware = Version.Parse(match.Value);
        }
    }

    /// <summary>
    /// Drops off the bus, then comes back after RebootDelayMs with any new serial or firmware.
    /// </summary>
    private static void Reboot()
    {
        _rebooting = true;
        int generation = ++_rebootGeneration;
        Task.Run(() =>
        {
            BusChanged?.Invoke();
            Thread.Sleep(RebootDelayMs);
            lock (_lock)
            {
                if (_rebootGeneration != generation || !_rebooting)
                    return;
                if (!string.IsNullOrEmpty(_pendingSerial))
                    Serial = _pendingSerial;
                if (_pendingFirmware != null)
                    Firmware = _pendingFirmware;
                _pendingSerial = "";
                _pendingFirmware = null;
                _rebooting = false;
                _bootCount++;
            }
            BusChanged?.Invoke();
        });
    }

    private static short[]? DefaultReply(int get) => get switch
    {
        9195 => [48],                                     // 0 dB input gain
        9196 or 9197 => [0, 0],                           // no delay, phase normal
        9199 => [0, 0x7FFF, 0, 0, 0],                     // compressor off, 0 dB, 1:1
        9200 or 9201 => [0, 0x7FFF, 0, 0, 0x7FFF],        // limiter off, 0 dB
        9202 or 9209 or 9210 => [0],
        9203 => [0, .. HPF_BAND, .. HPF_BAND],
        9204 => [0, INPUT_EQ_BANDS],
        9207 => [0, OUTPUT_EQ_BANDS],
        9205 or 9208 => (short[])FLAT_BAND.Clone(),
        9206 => [0, 0, 0, .. FLAT_BAND, .. FLAT_BAND, .. FLAT_BAND, .. FLAT_BAND],
        _ => null,
    };

    private static void Store(int get, short[] key, short[] value) => _settings[Key(get, key)] = value;

    private static string Key(int get, short[] key) => get + ":" + string.Join(",", key);

    private static void RemoveSettings(Func<int, bool> which)
    {
        foreach (var key in _settings.Keys.Where(k => which(int.Parse(k.Split(':')[0]))).ToList())
            _settings.Remove(key);
    }

    private static short[] TextToWords(string text, int length)
    {
        var words = new short[length];
        for (int i = 0; i < Math.Min(text.Length, length); i++)
            words[i] = (short)text[i];
        return words;
    }

    private static string WordsToText(short[] words) => new(words.Select(w => (char)w).ToArray());

    private static string Setting(string name, string fallback)
    {
        string? value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
    }
}
