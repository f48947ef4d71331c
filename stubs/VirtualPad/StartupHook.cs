// Stand-in for the Xbox pad: a virtual SDL game controller on the first pad, driven from the
// keyboard. Loaded before Main through DOTNET_STARTUP_HOOKS; tests drive it through Button and
// Axis. Key map (keys that no screen reads):
//   left stick W/S/Q/E, right stick I/K/J/L, right trigger Left Ctrl, left trigger Right Shift,
//   A/B/X/Y 1/2/3/4, Start Tab, Back Delete, left stick click C, right stick click V.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public static class StartupHook
{
    private const string Sdl = "libSDL2-2.0.so.0";
    private const uint InitJoystick = 0x200, InitGameController = 0x2000;
    private const uint KeyDown = 0x300, KeyUp = 0x301;

    public const int ButtonA = 0, ButtonB = 1, ButtonX = 2, ButtonY = 3, ButtonBack = 4, ButtonStart = 6,
        ButtonLeftStick = 7, ButtonRightStick = 8;
    public const int AxisLeftX = 0, AxisLeftY = 1, AxisRightX = 2, AxisRightY = 3, AxisLeftTrigger = 4, AxisRightTrigger = 5;

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int EventFilter(IntPtr userdata, IntPtr sdlEvent);

    [DllImport(Sdl)] private static extern int SDL_SetHint(string name, string value);
    [DllImport(Sdl)] private static extern int SDL_InitSubSystem(uint flags);
    [DllImport(Sdl)] private static extern uint SDL_WasInit(uint flags);
    [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
    [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport(Sdl)] private static extern void SDL_AddEventWatch(EventFilter filter, IntPtr userdata);

    // scancode -> button
    private static readonly Dictionary<int, int> buttons = new Dictionary<int, int>
    {
        { 30, ButtonA }, { 31, ButtonB }, { 32, ButtonX }, { 33, ButtonY },
        { 43, ButtonStart }, { 76, ButtonBack }, { 6, ButtonLeftStick }, { 25, ButtonRightStick }
    };

    // scancode -> (axis, direction)
    private static readonly Dictionary<int, KeyValuePair<int, int>> axes = new Dictionary<int, KeyValuePair<int, int>>
    {
        { 26, new KeyValuePair<int, int>(AxisLeftY, -1) }, { 22, new KeyValuePair<int, int>(AxisLeftY, 1) },
        { 20, new KeyValuePair<int, int>(AxisLeftX, -1) }, { 8, new KeyValuePair<int, int>(AxisLeftX, 1) },
        { 12, new KeyValuePair<int, int>(AxisRightY, -1) }, { 14, new KeyValuePair<int, int>(AxisRightY, 1) },
        { 13, new KeyValuePair<int, int>(AxisRightX, -1) }, { 15, new KeyValuePair<int, int>(AxisRightX, 1) },
        { 229, new KeyValuePair<int, int>(AxisLeftTrigger, 1) }, { 224, new KeyValuePair<int, int>(AxisRightTrigger, 1) }
    };

    private static readonly int[] axisKeys = new int[6 * 2];
    private static IntPtr joystick;
    private static EventFilter watch;

    public static void Initialize()
    {
        // Attaches again after SDL was shut down (a disposed game quits SDL).
        if (joystick != IntPtr.Zero && SDL_WasInit(InitJoystick) != 0)
            return;
        SDL_SetHint("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1");
        SDL_InitSubSystem(InitJoystick | InitGameController);
        int index = SDL_JoystickAttachVirtual(1, 6, 15, 0);
        joystick = SDL_JoystickOpen(index);
        watch = OnEvent;
        SDL_AddEventWatch(watch, IntPtr.Zero);
        Axis(AxisLeftTrigger, 0);
        Axis(AxisRightTrigger, 0);
    }

    public static void Button(int button, bool down)
    {
        SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));
    }

    /// <summary>
    /// value from -1 to 1 (sticks, SDL's Y points down) or 0 to 1 (triggers, which SDL reads
    /// over the axis' whole range).
    /// </summary>
    public static void Axis(int axis, float value)
    {
        value = Math.Clamp(value, -1f, 1f);
        if (axis == AxisLeftTrigger || axis == AxisRightTrigger)
            value = value * 2 - 1;
        SDL_JoystickSetVirtualAxis(joystick, axis, (short)Math.Round(value * 32767.5f - 0.5f));
    }

    private static unsafe int OnEvent(IntPtr userdata, IntPtr sdlEvent)
    {
        uint type = *(uint*)sdlEvent;
        if (type != KeyDown && type != KeyUp)
            return 1;
        bool down = type == KeyDown;
        if (*((byte*)sdlEvent + 13) != 0)
            return 1; // key repeat
        int scancode = *(int*)((byte*)sdlEvent + 16);
        int button;
        KeyValuePair<int, int> axis;
        if (buttons.TryGetValue(scancode, out button))
        {
            Button(button, down);
        }
        else if (axes.TryGetValue(scancode, out axis))
        {
            int slot = axis.Key * 2 + (axis.Value > 0 ? 1 : 0);
            axisKeys[slot] = down ? 1 : 0;
            Axis(axis.Key, axisKeys[axis.Key * 2 + 1] - axisKeys[axis.Key * 2]);
        }
        return 1;
    }
}
