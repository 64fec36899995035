/*
 * Stand-in for the Win32 entry points that Dratalin.Trend calls (user32, gdi32, Msimg32),
 * for running the library on Mono where there is no Windows and no Windows screen.
 * It is not Windows: handles are plain non-zero values, the line, ellipse and blit calls
 * draw nothing and report success, and GradientFill reports failure, so the library falls
 * back to its own solid fill. Mono reaches it through Dratalin.Trend.dll.config (a dllmap).
 */
#include <stdint.h>

typedef void *HANDLE;

static uintptr_t next_handle = 1;

static HANDLE new_handle(void)
{
	return (HANDLE)next_handle++;
}

/* user32 */
HANDLE GetCapture(void) { return new_handle(); }
HANDLE GetDC(HANDLE hwnd) { return new_handle(); }
HANDLE ReleaseDC(HANDLE hwnd, HANDLE hdc) { return (HANDLE)1; }

/* gdi32 */
HANDLE CreatePen(int style, int width, int color) { return new_handle(); }
HANDLE SetROP2(HANDLE hdc, int rop) { return (HANDLE)13; /* the previous mode: R2_COPYPEN */ }
HANDLE SelectObject(HANDLE hdc, HANDLE obj) { return new_handle(); }
HANDLE DeleteObject(HANDLE obj) { return (HANDLE)1; }
int Polyline(HANDLE hdc, const int *points, int count) { return 1; }
int MoveToEx(HANDLE hdc, int x, int y, void *old) { return 1; }
int LineTo(HANDLE hdc, int x, int y) { return 1; }
int Ellipse(HANDLE hdc, int left, int top, int right, int bottom) { return 1; }
int BitBlt(HANDLE dest, int x, int y, int w, int h, HANDLE src, int xs, int ys, int rop) { return 1; }

/* Msimg32 */
int GradientFill(HANDLE hdc, void *vertices, unsigned nvertices, void *mesh, unsigned nmesh, unsigned mode) { return 0; }
