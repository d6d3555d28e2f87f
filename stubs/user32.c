/*
 * Stand-in for Windows' USER32.DLL, built as libUSER32.DLL.so so that Mono binds User32.cs's
 * imports to it. It is not Windows: the X server plays the window manager's part, and an HWND is
 * an X window id. Only the functions the program calls are here.
 */
#include <string.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/extensions/XRes.h>

typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;

static Display *dpy;
static int failed;

static int on_error(Display *d, XErrorEvent *e) { failed = 1; return 0; }

/* Every call runs between begin() and end(): an X error (a window already gone) fails that call
 * alone, and the previous handler (Mono's own) is put back. */
static int (*previous)(Display *, XErrorEvent *);
static int begin(void)
{
    if (!dpy && !(dpy = XOpenDisplay(NULL))) return 0;
    failed = 0;
    previous = XSetErrorHandler(on_error);
    return 1;
}
static int end(int ok)
{
    XSync(dpy, False);
    XSetErrorHandler(previous);
    return ok && !failed;
}

static Window parent_of(Window w)
{
    Window root, parent, *children = NULL;
    unsigned int n;
    if (!XQueryTree(dpy, w, &root, &parent, &children, &n)) return None;
    if (children) XFree(children);
    return parent;
}

/* Outer rectangle (border included) on the screen. */
static int outer_rect(Window w, RECT *r)
{
    XWindowAttributes a;
    Window child;
    int x, y;
    if (!XGetWindowAttributes(dpy, w, &a)) return 0;
    if (!XTranslateCoordinates(dpy, w, a.root, 0, 0, &x, &y, &child)) return 0;
    r->left = x - a.border_width;
    r->top = y - a.border_width;
    r->right = x + a.width + a.border_width;
    r->bottom = y + a.height + a.border_width;
    return a.map_state == IsViewable;
}

static int owned_by_caller(Window w)
{
    XResClientIdSpec spec = { w, XRES_CLIENT_ID_PID_MASK };
    XResClientIdValue *ids = NULL;
    long n = 0, i;
    int mine = 0;
    if (XResQueryClientIds(dpy, 1, &spec, &n, &ids) != Success) return 0;
    for (i = 0; i < n; i++)
        if (XResGetClientPid(&ids[i]) == getpid()) mine = 1;
    XResClientIdsDestroy(n, ids);
    return mine;
}

/* The deepest viewable window at the point, under the topmost top-level window that this process
 * does not own: on Windows the hit test passes through the program's own overlays. */
Window WindowFromPoint(POINT p)
{
    Window root, parent, *children = NULL, hit = None, child;
    unsigned int n, i;
    int x, y;
    RECT r;
    if (!begin()) return None;
    if (XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, &n)) {
        for (i = n; i-- > 0 && hit == None;)
            if (outer_rect(children[i], &r) && p.x >= r.left && p.x < r.right && p.y >= r.top &&
                p.y < r.bottom && !owned_by_caller(children[i]))
                hit = children[i];
        if (children) XFree(children);
    }
    while (hit != None && XTranslateCoordinates(dpy, root, hit, p.x, p.y, &x, &y, &child) && child != None)
        hit = child;
    return end(1) ? hit : None;
}

Window GetAncestor(Window w, unsigned int flags)
{
    Window root, parent;
    if (w == None || !begin()) return None;
    root = DefaultRootWindow(dpy);
    while ((parent = parent_of(w)) != None && parent != root) w = parent;
    return end(parent != None) ? w : None;
}

Window GetParent(Window w)
{
    Window parent;
    if (!begin()) return None;
    parent = parent_of(w);
    if (parent == DefaultRootWindow(dpy)) parent = None;
    return end(1) ? parent : None;
}

int GetWindowRect(Window w, RECT *r)
{
    memset(r, 0, sizeof *r);
    if (!begin()) return 0;
    outer_rect(w, r);
    return end(r->right > r->left);
}

int IsZoomed(Window w)
{
    Atom type, *atoms = NULL;
    int format, found = 0;
    unsigned long n = 0, after, i;
    if (!begin()) return 0;
    Atom state = XInternAtom(dpy, "_NET_WM_STATE", False);
    Atom vert = XInternAtom(dpy, "_NET_WM_STATE_MAXIMIZED_VERT", False);
    Atom horz = XInternAtom(dpy, "_NET_WM_STATE_MAXIMIZED_HORZ", False);
    if (XGetWindowProperty(dpy, w, state, 0, 64, False, XA_ATOM, &type, &format, &n, &after,
                           (unsigned char **)&atoms) == Success && atoms) {
        for (i = 0; i < n; i++) found |= (atoms[i] == vert) | (atoms[i] == horz) << 1;
        XFree(atoms);
    }
    return end(found == 3);
}

/* A zero parent means the root, as the desktop is on Windows; the window keeps its x and y. */
Window SetParent(Window w, Window new_parent)
{
    XWindowAttributes a;
    Window old;
    if (!begin()) return None;
    old = parent_of(w);
    if (XGetWindowAttributes(dpy, w, &a))
        XReparentWindow(dpy, w, new_parent ? new_parent : DefaultRootWindow(dpy), a.x, a.y);
    return end(1) ? old : None;
}

#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002
int SetWindowPos(Window w, Window after, int x, int y, int cx, int cy, unsigned int flags)
{
    if (!begin()) return 0;
    if (!(flags & SWP_NOMOVE)) XMoveWindow(dpy, w, x, y);
    if (!(flags & SWP_NOSIZE) && cx > 0 && cy > 0) XResizeWindow(dpy, w, cx, cy);
    return end(1);
}

int SetForegroundWindow(Window w)
{
    if (!begin()) return 0;
    XRaiseWindow(dpy, w);
    XSetInputFocus(dpy, w, RevertToParent, CurrentTime);
    return end(1);
}

#define SW_MAXIMIZE 3
int ShowWindow(Window w, unsigned int cmd)
{
    XWindowAttributes a;
    if (!begin()) return 0;
    if (cmd == SW_MAXIMIZE && XGetWindowAttributes(dpy, parent_of(w), &a)) {
        XMoveResizeWindow(dpy, w, 0, 0, a.width, a.height);
        XMapWindow(dpy, w);
    }
    return end(1);
}

static int read_name(Window w, Atom property, Atom type, char *buffer, int max)
{
    Atom actual;
    int format, len = 0;
    unsigned long n = 0, after;
    unsigned char *data = NULL;
    if (XGetWindowProperty(dpy, w, property, 0, max, False, type, &actual, &format, &n, &after,
                           &data) == Success && data) {
        len = n < (unsigned long)max ? (int)n : max - 1;
        memcpy(buffer, data, len);
        XFree(data);
    }
    buffer[len] = 0;
    return len;
}

int GetWindowText(Window w, char *buffer, int max)
{
    int len;
    if (max <= 0 || !begin()) return 0;
    len = read_name(w, XInternAtom(dpy, "_NET_WM_NAME", False), XInternAtom(dpy, "UTF8_STRING", False), buffer, max);
    if (!len) len = read_name(w, XA_WM_NAME, AnyPropertyType, buffer, max);
    return end(1) ? len : 0;
}
