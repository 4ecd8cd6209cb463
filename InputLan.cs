using System.Runtime.InteropServices;

public class InputLan
{
    [DllImport("user32.dll")]
    public static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);

    public struct INPUT
    {
        public int type;
        public INPUTUNION union;
    }

    /// <summary>
    /// All three input kinds overlay offset 0, matching the Win32 INPUT union so SendInput reads
    /// whichever member type selects.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct INPUTUNION
    {
        [FieldOffset(0)]
        public MOUSEINPUT mi;

        [FieldOffset(0)]
        public KEYBDINPUT ki;

        [FieldOffset(0)]
        public HARDWAREINPUT hi;
    }

    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public int mouseData;
        public int dwFlags;
        public int time;
        public System.IntPtr dwExtraInfo;
    }

    public struct KEYBDINPUT
    {
        public short wVk;
        public short wScan;
        public int dwFlags;
        public int time;
        public System.IntPtr dwExtraInfo;
    }

    public struct HARDWAREINPUT
    {
        public int uMsg;
        public short wParamL;
        public short wParamH;
    }

    private const int INPUT_KEYBOARD = 1;
    private const short KEY_DOWN_FLAG = 0;
    private const short KEY_UP_FLAG = 2;

    /// <summary>
    /// Sends one press and release of a virtual key; the same INPUT is reused so only the flag
    /// changes between the two calls.
    /// </summary>
    public static void SendKey(byte keyCode)
    {
        INPUT input = new INPUT();
        input.type = INPUT_KEYBOARD;
        input.union.ki.wVk = keyCode;
        input.union.ki.dwFlags = KEY_DOWN_FLAG;
        // The size passed must equal the marshalled INPUT size or SendInput rejects the call.
        SendInput(1, ref input, Marshal.SizeOf(input));

        // Flag 2 marks key release; without it the key would stay held down.
        input.union.ki.dwFlags = KEY_UP_FLAG;
        SendInput(1, ref input, Marshal.SizeOf(input));
    }
}
