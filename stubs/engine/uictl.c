/* Stand-in for the native engine's input devices (keyboard, mouse, gamepad, the device's fingers)
 * and the menus' native side, as Ixtarex.Engine's input and menu code reaches them through DllImport("__Internal").
 * There are no devices: the platform bridge of the input manager (InputManager_KeyboardEvent,
 * _MousePressEvent, _TouchPressEvent, _GamepadButtonEvent…) is what a device would call, and it
 * hands the input to the program through the same callbacks a device would (the keyboard's and
 * the mouse's, the touch feed of the TouchGamepad). For tries, the input of a recorded session is
 * replayed from the file named by ENGINE_INPUT_REPLAY, one event a line, each at its frame (the
 * frames counted by the input manager's once-a-frame poll of the devices, UpdateGamepadState):
 *   <frame> key <key> <1 down|0 up>
 *   <frame> mouse <button> <1 down|0 up> <x> <y>
 *   <frame> move <x> <y>
 *   <frame> touch <id> <1 down|0 up> <x> <y>
 *   <frame> drag <id> <x> <y>
 *   <frame> pad <button> <1 down|0 up> */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "engine.h"

typedef struct { float x, y; } Vec2;

static double seconds(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

/* ---- Keyboard: one at a time gets the key changes. */
typedef void (*KeyChangedFunction)(int32_t key, uint8_t isDown);

static KeyChangedFunction key_changed;
static uint8_t keys_down[256];

void *Keyboard_Construct(KeyChangedFunction callback) { key_changed = callback; return calloc(1, 1); }
void Keyboard_Destruct(void *self) { free(self); }
uint8_t Keyboard_GetIsConnected(void *self) { (void)self; return key_changed != NULL; }

void InputManager_KeyboardEvent(uint8_t pressed, int32_t key)
{
    if (key < 0 || key >= 256)
        return;
    keys_down[key] = pressed;
    if (key_changed)
        key_changed(key, pressed);
}

void InputManager_ClearKeyboard(void)
{
    for (int key = 0; key < 256; key++)
        if (keys_down[key])
            InputManager_KeyboardEvent(0, key);
}

/* ---- Mouse: the pointer, three buttons and the wheel. */
typedef void (*ButtonChangedFunction)(int32_t button, uint8_t isDown);
typedef void (*PositionChangedFunction)(float x, float y);
typedef void (*WheelChangedFunction)(float amount);

static struct {
    ButtonChangedFunction button_changed;
    PositionChangedFunction position_changed;
    WheelChangedFunction wheel_changed;
    Vec2 position;
    float wheel;
    uint8_t down[3];
    int32_t down_count[3], up_count[3];
} mouse;

void *Mouse_Construct(ButtonChangedFunction button, PositionChangedFunction position, WheelChangedFunction wheel)
{
    mouse.button_changed = button;
    mouse.position_changed = position;
    mouse.wheel_changed = wheel;
    return calloc(1, 1);
}
void Mouse_Destruct(void *self) { free(self); }
uint8_t Mouse_GetIsConnected(void *self) { (void)self; return mouse.button_changed != NULL; }
void Mouse_GetPosition(void *self, Vec2 *ret) { (void)self; *ret = mouse.position; }
float Mouse_GetWheel(void *self) { (void)self; return mouse.wheel; }
int32_t Mouse_GetDownCount(void *self, int32_t button) { (void)self; return button >= 0 && button < 3 ? mouse.down_count[button] : 0; }
int32_t Mouse_GetUpCount(void *self, int32_t button) { (void)self; return button >= 0 && button < 3 ? mouse.up_count[button] : 0; }
uint8_t Mouse_IsDown(void *self, int32_t button) { (void)self; return button >= 0 && button < 3 && mouse.down[button]; }
uint8_t Mouse_IsUp(void *self, int32_t button) { return !Mouse_IsDown(self, button); }

void InputManager_MouseMoveEvent(float x, float y)
{
    mouse.position = (Vec2){ x, y };
    if (mouse.position_changed)
        mouse.position_changed(x, y);
}

void InputManager_MousePressEvent(uint8_t pressed, int32_t button, int32_t x, int32_t y)
{
    InputManager_MouseMoveEvent((float)x, (float)y);
    if (button < 0 || button >= 3)
        return;
    mouse.down[button] = pressed;
    if (pressed)
        mouse.down_count[button]++;
    else
        mouse.up_count[button]++;
    if (mouse.button_changed)
        mouse.button_changed(button, pressed);
}

void InputManager_MouseWheelEvent(int32_t id, int32_t delta)
{
    (void)id;
    mouse.wheel += delta;
    if (mouse.wheel_changed)
        mouse.wheel_changed((float)delta);
}

/* ---- Fingers: they go to the TouchGamepad's feed (flash.c). */
void EngineStub_PushTouch(unsigned long long id, float x, float y, int phase, double time);

enum { TOUCH_BEGAN = 0, TOUCH_MOVED = 1, TOUCH_ENDED = 3, TOUCH_CANCELLED = 4, MAX_FINGERS = 16 };
static struct { int32_t id; uint8_t down; Vec2 position; } fingers[MAX_FINGERS];

void InputManager_TouchPressEvent(uint8_t pressed, int32_t id, int32_t x, int32_t y)
{
    int slot = -1;
    for (int i = 0; i < MAX_FINGERS; i++)
        if ((fingers[i].down && fingers[i].id == id) || (slot < 0 && !fingers[i].down))
            slot = i;
    if (slot < 0)
        return;
    fingers[slot].id = id;
    fingers[slot].down = pressed;
    fingers[slot].position = (Vec2){ (float)x, (float)y };
    EngineStub_PushTouch((unsigned long long)id, (float)x, (float)y, pressed ? TOUCH_BEGAN : TOUCH_ENDED, seconds());
}

void InputManager_TouchMoveEvent(int32_t id, int32_t x, int32_t y)
{
    for (int i = 0; i < MAX_FINGERS; i++)
        if (fingers[i].down && fingers[i].id == id) {
            fingers[i].position = (Vec2){ (float)x, (float)y };
            EngineStub_PushTouch((unsigned long long)id, (float)x, (float)y, TOUCH_MOVED, seconds());
        }
}

void InputManager_ResetTouches(void)
{
    for (int i = 0; i < MAX_FINGERS; i++)
        if (fingers[i].down) {
            fingers[i].down = 0;
            EngineStub_PushTouch((unsigned long long)fingers[i].id, fingers[i].position.x, fingers[i].position.y, TOUCH_CANCELLED, seconds());
        }
}

uint8_t InputManager_HasTouchCapabilities(void) { return 1; }

/* ---- Gamepad: its raw buttons and two sticks, read by the gamepad each frame; it is connected
 * from its first event on. */
typedef void (*ConnectionChangedFunction)(void);

static struct { uint8_t connected, buttons[32]; Vec2 sticks[2]; } gamepad;
static ConnectionChangedFunction connection_changed;

static void gamepad_seen(void)
{
    if (!gamepad.connected) {
        gamepad.connected = 1;
        if (connection_changed)
            connection_changed();
    }
}

void InputManager_GamepadButtonEvent(uint8_t pressed, int32_t key)
{
    gamepad_seen();
    if (key >= 0 && key < 32)
        gamepad.buttons[key] = pressed;
}

void InputManager_GamepadSensorEvent(int32_t sensor, float v1, float v2)
{
    gamepad_seen();
    if (sensor >= 0 && sensor < 2)
        gamepad.sticks[sensor] = (Vec2){ v1, v2 };
}

static void replay_input(long frame);
static long polled_frames;

void InputManager_UpdateGamepadState(void) { replay_input(polled_frames++); }
uint8_t InputManager_IsGamepadConnected(int32_t index) { return index == 0 && gamepad.connected; }
uint8_t GamepadEvents_GamepadIsButtonDown(int32_t button) { return button >= 0 && button < 32 && gamepad.buttons[button]; }
void GamepadEvents_GetLeftStickValues(Vec2 *ret) { *ret = gamepad.sticks[0]; }
void GamepadEvents_GetRightStickValues(Vec2 *ret) { *ret = gamepad.sticks[1]; }
void GamepadEvents_Destruct(void *self) { free(self); }

/* ---- The input manager's device state. */
enum { DEVICE_MOUSE, DEVICE_KEYBOARD, DEVICE_GAMEPAD };

typedef void (*KeyboardVisibilityFunction)(int32_t screenWidth, int32_t screenHeight, int32_t x, int32_t y, int32_t width, int32_t height);

static KeyboardVisibilityFunction keyboard_shown, keyboard_hidden;
static uint8_t keyboard_visible, cursor_visible = 1;
static int32_t device_in_use;

uint8_t InputManager_IsDeviceConnected(int32_t device)
{
    switch (device) {
    case DEVICE_MOUSE: return Mouse_GetIsConnected(NULL);
    case DEVICE_KEYBOARD: return Keyboard_GetIsConnected(NULL);
    case DEVICE_GAMEPAD: return gamepad.connected;
    }
    return 0;
}

void InputManager_RegisterDeviceConnectionCallback(ConnectionChangedFunction callback) { connection_changed = callback; }
void InputManager_UnregisterDeviceConnectionCallback(void) { connection_changed = NULL; }

void InputManager_RegisterKeyboardVisibilityCallback(KeyboardVisibilityFunction show, KeyboardVisibilityFunction hide)
{
    keyboard_shown = show;
    keyboard_hidden = hide;
}
void InputManager_UnregisterKeyboardVisibilityCallback(void) { keyboard_shown = keyboard_hidden = NULL; }

/* The on-screen keyboard has no screen to cover: it is shown or hidden without geometry. */
void InputManager_ShowKeyboard(uint8_t visible) { keyboard_visible = visible; }

void InputManager_ShowCursor(uint8_t show) { cursor_visible = show; }
uint8_t InputManager_IsCursorVisible(void) { return cursor_visible; }
void InputManager_SetInputDeviceInUse(int32_t device) { device_in_use = device; }
int32_t InputManager_InputDeviceInUse(void) { return device_in_use; }

/* ---- Replay of recorded input (ENGINE_INPUT_REPLAY), once a frame. */
static FILE *replay;
static int replay_opened;
static char replay_line[256];
static long replay_frame = -1;

static void replay_input(long frame)
{
    if (!replay_opened) {
        const char *file = getenv("ENGINE_INPUT_REPLAY");
        replay = file && *file ? fopen(file, "r") : NULL;
        replay_opened = 1;
    }
    while (replay) {
        if (replay_frame < 0) {
            if (!fgets(replay_line, sizeof replay_line, replay)) {
                fclose(replay);
                replay = NULL;
                return;
            }
            if (sscanf(replay_line, "%ld", &replay_frame) != 1) {
                replay_frame = -1;
                continue;
            }
        }
        if (replay_frame > frame)
            return;
        char kind[16];
        int a = 0, b = 0, c = 0, d = 0;
        int n = sscanf(replay_line, "%*d %15s %d %d %d %d", kind, &a, &b, &c, &d);
        if (n >= 3 && strcmp(kind, "key") == 0)
            InputManager_KeyboardEvent((uint8_t)b, a);
        else if (n >= 5 && strcmp(kind, "mouse") == 0)
            InputManager_MousePressEvent((uint8_t)b, a, c, d);
        else if (n >= 3 && strcmp(kind, "move") == 0)
            InputManager_MouseMoveEvent((float)a, (float)b);
        else if (n >= 5 && strcmp(kind, "touch") == 0)
            InputManager_TouchPressEvent((uint8_t)b, a, c, d);
        else if (n >= 4 && strcmp(kind, "drag") == 0)
            InputManager_TouchMoveEvent(a, b, c);
        else if (n >= 3 && strcmp(kind, "pad") == 0)
            InputManager_GamepadButtonEvent((uint8_t)b, a);
        else
            engine_log(2, "Input", replay_line);
        replay_frame = -1;
    }
}

/* ---- BrowserComponent: the device's in-game browser. It loads nothing: a page it is asked to show
 * opens the browser (IgbStart), quitting closes it (IgbExit); there are no news, no share link and
 * no review prompt; a modal web view reports its closing with no result. */
typedef void (*NewsFunction)(int32_t instance, int32_t unread);
typedef void (*LinkFunction)(int32_t instance, const char *link);
typedef void (*ModalFunction)(int32_t instance, const char *p1, const char *p2);
typedef void (*RewardFunction)(int32_t instance, const char *type, uint8_t delivered);
typedef void (*InstanceFunction)(int32_t instance);
typedef void (*IgpStateFunction)(int32_t instance, uint8_t onScreen);

typedef struct {
    int32_t instance;
    NewsFunction news;
    LinkFunction link;
    ModalFunction modal;
    RewardFunction reward;
    InstanceFunction igb_start, igb_exit;
    IgpStateFunction igp_state;
    uint8_t initialized, displayed, modal_shown, help_chat;
    int32_t user_age;
    char language[32], base_url[256], gender[16];
} Browser;

void *BrowserComponent_Construct(int32_t instance, NewsFunction news, LinkFunction link, ModalFunction modal, RewardFunction reward,
                                 InstanceFunction igb_start, InstanceFunction igb_exit, IgpStateFunction igp_state)
{
    Browser *browser = calloc(1, sizeof(Browser));
    *browser = (Browser){ instance, news, link, modal, reward, igb_start, igb_exit, igp_state };
    return browser;
}
void BrowserComponent_Destruct(void *self) { free(self); }

void BrowserComponent_InitInGameBrowser_private(Browser *self, const char *gameCode, const char *gameVersion, const char *language, int32_t languageIndex,
                                                const char *clientId, const char *baseUrl, const char *anonymous, int32_t userAge, const char *apiKey,
                                                const char *domainName, const char *appId, const char *hdidfv, const char *xboxId)
{
    (void)gameCode; (void)gameVersion; (void)languageIndex; (void)clientId; (void)anonymous; (void)apiKey; (void)domainName; (void)appId; (void)hdidfv; (void)xboxId;
    self->initialized = 1;
    self->user_age = userAge;
    snprintf(self->language, sizeof self->language, "%s", language);
    snprintf(self->base_url, sizeof self->base_url, "%s", baseUrl);
}

static void browser_open(Browser *self)
{
    if (!self || self->displayed)
        return;
    self->displayed = 1;
    if (self->igb_start)
        self->igb_start(self->instance);
}

void BrowserComponent_QuitIGB(Browser *self)
{
    if (!self || !self->displayed)
        return;
    self->displayed = 0;
    if (self->igb_exit)
        self->igb_exit(self->instance);
}

void BrowserComponent_OpenURL_private(Browser *self, const char *url, uint8_t ingame) { (void)url; if (ingame) browser_open(self); }
void BrowserComponent_ShowCustomerCare(Browser *self) { browser_open(self); }
void BrowserComponent_ShowCustomerCareWithBanType(Browser *self, int32_t type) { (void)type; browser_open(self); }
void BrowserComponent_ShowNews(Browser *self) { browser_open(self); }
void BrowserComponent_ShowForum(Browser *self) { browser_open(self); }
void BrowserComponent_ShowTermsOfUse_private(Browser *self) { browser_open(self); }
void BrowserComponent_ShowPrivacyPolicy_private(Browser *self) { browser_open(self); }
void BrowserComponent_ShowEULA_private(Browser *self) { browser_open(self); }
void BrowserComponent_ShowMoreGames_private(Browser *self, const char *version, int32_t languageIndex) { (void)version; (void)languageIndex; browser_open(self); }
void BrowserComponent_ShowFacebookShare(Browser *self, uint8_t external) { if (!external) browser_open(self); }
void BrowserComponent_ShowFacebookPage(Browser *self, uint8_t external) { if (!external) browser_open(self); }
void BrowserComponent_ShowGameUpdate(Browser *self, uint8_t external) { if (!external) browser_open(self); }
void BrowserComponent_ShowGameReview(Browser *self, uint8_t external) { if (!external) browser_open(self); }
uint8_t BrowserComponent_CanShowNativeReviewPrompt(Browser *self) { (void)self; return 0; }
void BrowserComponent_ShowNativeReviewPrompt(Browser *self) { (void)self; }

void BrowserComponent_RefreshNews(Browser *self)
{
    if (self && self->news)
        self->news(self->instance, 0);
}
int32_t BrowserComponent_GetNumberOfUnreadNews(Browser *self) { (void)self; return 0; }

void BrowserComponent_GetFacebookShareLink(Browser *self, uint8_t external)
{
    (void)external;
    if (self && self->link)
        self->link(self->instance, "");
}

void BrowserComponent_ShowModalWebView(Browser *self, const char *json, void *view) { (void)json; (void)view; if (self) self->modal_shown = 1; }
void BrowserComponent_CancelModalWebView(Browser *self)
{
    if (!self || !self->modal_shown)
        return;
    self->modal_shown = 0;
    if (self->modal)
        self->modal(self->instance, "", "");
}

void BrowserComponent_SetGameLanguage_private(Browser *self, const char *language, int32_t index) { (void)index; snprintf(self->language, sizeof self->language, "%s", language); }
void BrowserComponent_SetBaseURL_private(Browser *self, const char *url) { snprintf(self->base_url, sizeof self->base_url, "%s", url); }
void BrowserComponent_SetUserAge_private(Browser *self, int32_t age) { self->user_age = age; }
void BrowserComponent_SetUserGender_private(Browser *self, const char *gender) { snprintf(self->gender, sizeof self->gender, "%s", gender); }
void BrowserComponent_SetCredential_private(Browser *self, const char *type, const char *id) { (void)self; (void)type; (void)id; }
void BrowserComponent_SetHelpShiftButtonState_private(Browser *self, uint8_t active) { self->help_chat = active; }
uint8_t BrowserComponent_GetIsInGameBrowserInitialized(Browser *self) { return self && self->initialized; }
uint8_t BrowserComponent_GetIsInGameBrowserDisplayed(Browser *self) { return self && self->displayed; }

/* ---- MenuComponent: a menu's native movie (GameSWF). The art is absent: a file a menu loads is a
 * blank movie, loaded until it is unloaded; it advances by the time it is given and takes the
 * events dispatched to it (there is no ActionScript to hear them). Padding and the viewport ratio
 * are shared by every menu and given back as set. */
typedef struct {
    char file[512];
    uint8_t loaded, active, text_buffering;
    int32_t render_priority;
    double time;
} Menu;

static int32_t menu_padding[4];
static uint8_t menu_override_ratio;
static float menu_target_ratio;

void *MenuComponent_Construct(void) { return calloc(1, sizeof(Menu)); }
void MenuComponent_Destruct(Menu *self) { free(self); }
uint8_t MenuComponent_GetLoaded(Menu *self) { return self->loaded; }
void MenuComponent_LoadFromFile_private(Menu *self, const char *fileName)
{
    snprintf(self->file, sizeof self->file, "%s", fileName);
    self->loaded = 1;
    self->time = 0;
}
void MenuComponent_Unload_private(Menu *self) { self->loaded = 0; self->file[0] = 0; }
void MenuComponent_Update_private(Menu *self, float dt) { if (self->loaded) self->time += dt; }
void MenuComponent_Render_private(Menu *self) { (void)self; }
void MenuComponent_Activate_private(Menu *self) { self->active = 1; }
void MenuComponent_Deactivate_private(Menu *self) { self->active = 0; }
void MenuComponent_DispatchEventFromASValue_private(Menu *self, const char *eventID, void *data) { (void)self; (void)eventID; (void)data; }
void MenuComponent_DispatchEventFromASValue_private0(Menu *self, const char *eventID, void *data, const char *packageName, const char *className)
{
    (void)packageName; (void)className;
    MenuComponent_DispatchEventFromASValue_private(self, eventID, data);
}
void MenuComponent_RaiseActionScriptException(Menu *self, const char *message) { (void)self; engine_log(1, "ActionScript", message); }
int32_t MenuComponent_GetRenderPriority(Menu *self) { return self->render_priority; }
void MenuComponent_SetRenderPriority(Menu *self, int32_t value) { self->render_priority = value; }
uint8_t MenuComponent_GetTextBufferingEnabled(Menu *self) { return self->text_buffering; }
void MenuComponent_SetTextBufferingEnabled(Menu *self, uint8_t value) { self->text_buffering = value; }
void MenuComponent_SetPadding(int32_t left, int32_t right, int32_t top, int32_t bottom)
{
    menu_padding[0] = left; menu_padding[1] = right; menu_padding[2] = top; menu_padding[3] = bottom;
}
int32_t MenuComponent_GetPaddingLeft(void) { return menu_padding[0]; }
int32_t MenuComponent_GetPaddingRight(void) { return menu_padding[1]; }
int32_t MenuComponent_GetPaddingTop(void) { return menu_padding[2]; }
int32_t MenuComponent_GetPaddingBottom(void) { return menu_padding[3]; }
uint8_t MenuComponent_GetToggleOverrideViewportScreenRatio(void) { return menu_override_ratio; }
void MenuComponent_SetToggleOverrideViewportScreenRatio(uint8_t value) { menu_override_ratio = value; }
float MenuComponent_GetTargetViewportScreenRatio(void) { return menu_target_ratio; }
void MenuComponent_SetTargetViewportScreenRatio(float value) { menu_target_ratio = value; }

/* ---- MenuManager: the menus' renderer takes the callbacks the program gives it; it draws
 * nothing, loads nothing and has no second screen, so it never calls them. */
typedef void (*VoidFunction)(void);

void MenuManager_SetOnGameSwfRenderEventProc(VoidFunction before, VoidFunction after) { (void)before; (void)after; }
void MenuManager_SetOnLoading(VoidFunction begin, VoidFunction end) { (void)begin; (void)end; }
void MenuManager_SetScreenConnectionCallbacks(VoidFunction connected, VoidFunction disconnected) { (void)connected; (void)disconnected; }

/* ---- PopUpsComponent: the CRM's popups, a device's web view. It loads nothing: a popup it is
 * asked to show is shown at its next update (Shown), and closed when hidden (Closed). */
typedef void (*PopupRedirectionFunction)(int32_t instance, const char *redirection);
typedef void (*PopupAnimatedFunction)(int32_t instance, uint8_t animated);
typedef void (*PopupFunction)(int32_t instance);

typedef struct {
    int32_t instance;
    PopupRedirectionFunction redirection;
    PopupAnimatedFunction shown, closed;
    PopupFunction will_not_show;
    uint8_t pending, displayed;
    char language[32];
} Popups;

void *PopUpsComponent_Construct(int32_t instance, PopupRedirectionFunction redirection, PopupAnimatedFunction shown, PopupAnimatedFunction closed, PopupFunction willNotShow)
{
    Popups *popups = calloc(1, sizeof(Popups));
    *popups = (Popups){ instance, redirection, shown, closed, willNotShow };
    return popups;
}
void PopUpsComponent_Destruct(Popups *self) { free(self); }
void PopUpsComponent_Init_private(Popups *self, const char *language) { snprintf(self->language, sizeof self->language, "%s", language ? language : ""); }
void PopUpsComponent_SetLanguage_private(Popups *self, const char *language) { PopUpsComponent_Init_private(self, language); }
void PopUpsComponent_ShowPopup_private(Popups *self, const char *popupId, const char *json, const char *accessToken)
{
    (void)popupId; (void)json; (void)accessToken;
    self->pending = 1;
}
void PopUpsComponent_Update_private(Popups *self)
{
    if (!self->pending)
        return;
    self->pending = 0;
    self->displayed = 1;
    self->shown(self->instance, 0);
}
void PopUpsComponent_HidePopup(Popups *self)
{
    if (!self->displayed)
        return;
    self->displayed = 0;
    self->closed(self->instance, 0);
}
