/* Stand-in for the two calls of Windows' user32.dll that the plugin makes, built to libuser32.so
   beside LEDBlinky_GX.dll, where Mono looks for it. A window here is a process that listens on a
   Linux abstract Unix socket named after its window class; its handle is that process's id. */
#define _GNU_SOURCE
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <sys/socket.h>
#include <sys/un.h>

#define WM_COPYDATA 0x4A

/* COPYDATASTRUCT as the plugin marshals it. */
typedef struct {
    int dwData;
    int cbData;
    const char *lpData;
} COPYDATASTRUCT;

/* The window class of each handle that FindWindowA gave, so that SendMessage can reach it. */
static struct {
    intptr_t hWnd;
    char ClassName[100];
} Windows[64];

/* Connects to the window of a class: the socket, or -1, and the window's process id in *hWnd. */
static int ConnectWindow(const char *ClassName, intptr_t *hWnd)
{
    struct sockaddr_un Address = { AF_UNIX };
    struct ucred Peer;
    socklen_t PeerSize = sizeof Peer;
    size_t Length = strnlen(ClassName, sizeof Windows[0].ClassName - 1);
    int Socket = socket(AF_UNIX, SOCK_SEQPACKET, 0);

    /* sun_path[0] stays 0, which makes the name abstract. */
    memcpy(Address.sun_path + 1, ClassName, Length);
    if (connect(Socket, (struct sockaddr *)&Address, offsetof(struct sockaddr_un, sun_path) + 1 + Length) < 0 ||
        getsockopt(Socket, SOL_SOCKET, SO_PEERCRED, &Peer, &PeerSize) < 0) {
        close(Socket);
        return -1;
    }
    *hWnd = Peer.pid;
    return Socket;
}

intptr_t FindWindowA(const char *lpClassName, const char *lpWindowName)
{
    intptr_t hWnd = 0;
    int Socket = ConnectWindow(lpClassName, &hWnd);
    int i = 0;

    if (Socket < 0) {
        return 0;
    }
    close(Socket);

    while (i < 63 && Windows[i].hWnd != 0 && Windows[i].hWnd != hWnd) {
        i++;
    }
    Windows[i].hWnd = hWnd;
    snprintf(Windows[i].ClassName, sizeof Windows[i].ClassName, "%s", lpClassName);
    return hWnd;
}

/* Delivers dwData, cbData and the cbData bytes of lpData to the window, and returns its answer:
   0 where that window no longer exists, as on Windows. */
intptr_t SendMessage(intptr_t hWnd, unsigned int Msg, intptr_t wParam, COPYDATASTRUCT *lParam)
{
    struct iovec Parts[2] = { { lParam, 2 * sizeof(int) }, { (void *)lParam->lpData, lParam->cbData } };
    struct msghdr Message = { .msg_iov = Parts, .msg_iovlen = 2 };
    intptr_t Found = 0;
    int Answer = 0;
    int Socket = -1;
    int i = 0;

    while (i < 64 && Windows[i].hWnd != hWnd) {
        i++;
    }
    if (Msg == WM_COPYDATA && hWnd != 0 && i < 64) {
        Socket = ConnectWindow(Windows[i].ClassName, &Found);
    }
    if (Socket < 0) {
        return 0;
    }
    if (Found != hWnd || sendmsg(Socket, &Message, MSG_NOSIGNAL) < 0 || recv(Socket, &Answer, sizeof Answer, 0) != sizeof Answer) {
        Answer = 0;
    }
    close(Socket);
    return Answer;
}
