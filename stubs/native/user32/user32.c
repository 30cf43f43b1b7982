/*
 * Stand-in for user32's FindWindow, IsWindow and SendMessage, so that CodeSite's CopyData
 * connection (Ralrevex.CodeSiteLogging, Win32.cs) reaches the dispatcher stand-in
 * (stubs/CodeSiteDispatcher) under Mono. There are no windows here: the dispatcher's "window" is
 * its TCP port on 127.0.0.1 (CODESITE_DISPATCHER_PORT, default 3434), held as one connection.
 *   FindWindow  gives DISPATCHER_WND for the dispatcher's class/caption (NULL matches any) while
 *               the dispatcher accepts connections, else NULL.
 *   IsWindow    is true for DISPATCHER_WND while that connection is open or can be opened.
 *   SendMessage WM_COPYDATA sends the COPYDATASTRUCT's bytes as one frame (dwData big-endian,
 *               cbData big-endian, the cbData bytes of lpData) and returns the dispatcher's 4-byte
 *               big-endian reply, 0 on failure; any other message returns 0.
 * As in user32, the names are exported with the A suffix (char*, UTF-8 under Mono), which Mono
 * picks for Win32.cs's DllImports (no CharSet, so Ansi).
 */
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define WM_COPYDATA 0x004A
#define DISPATCHER_CLASS "TFrmDispatcher"
#define DISPATCHER_CAPTION "CodeSite Dispatcher"
#define DISPATCHER_WND ((void *)(intptr_t)0xC0D5)

typedef struct {
    uintptr_t dwData;
    uint32_t cbData;
    void *lpData;
} COPYDATASTRUCT;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int dispatcher_fd = -1;

/* The open connection to the dispatcher, or a new one; -1 when it does not accept. Call locked. */
static int dispatcher_connection(void)
{
    char c;
    struct sockaddr_in addr;
    const char *port = getenv("CODESITE_DISPATCHER_PORT");

    if (dispatcher_fd >= 0) {
        ssize_t n = recv(dispatcher_fd, &c, 1, MSG_PEEK | MSG_DONTWAIT);
        if (n > 0 || (n < 0 && (errno == EAGAIN || errno == EWOULDBLOCK)))
            return dispatcher_fd;
        close(dispatcher_fd);
        dispatcher_fd = -1;
    }
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_port = htons(port && *port ? atoi(port) : 3434);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    dispatcher_fd = socket(AF_INET, SOCK_STREAM, 0);
    if (dispatcher_fd >= 0 && connect(dispatcher_fd, (struct sockaddr *)&addr, sizeof addr) != 0) {
        close(dispatcher_fd);
        dispatcher_fd = -1;
    }
    return dispatcher_fd;
}

static int dispatcher_listening(void)
{
    int result;
    pthread_mutex_lock(&lock);
    result = dispatcher_connection() >= 0;
    pthread_mutex_unlock(&lock);
    return result;
}

static int write_all(int fd, const void *data, size_t size)
{
    const char *p = data;
    while (size > 0) {
        ssize_t n = send(fd, p, size, MSG_NOSIGNAL);
        if (n <= 0)
            return 0;
        p += n;
        size -= n;
    }
    return 1;
}

static int read_all(int fd, void *data, size_t size)
{
    char *p = data;
    while (size > 0) {
        ssize_t n = recv(fd, p, size, 0);
        if (n <= 0)
            return 0;
        p += n;
        size -= n;
    }
    return 1;
}

static intptr_t send_copydata(const COPYDATASTRUCT *cds)
{
    uint32_t header[2], reply;
    int fd, ok;

    if (cds == NULL)
        return 0;
    header[0] = htonl((uint32_t)cds->dwData);
    header[1] = htonl(cds->cbData);
    pthread_mutex_lock(&lock);
    fd = dispatcher_connection();
    ok = fd >= 0 && write_all(fd, header, sizeof header) && write_all(fd, cds->lpData, cds->cbData)
        && read_all(fd, &reply, sizeof reply);
    if (fd >= 0 && !ok) {
        close(fd);
        dispatcher_fd = -1;
    }
    pthread_mutex_unlock(&lock);
    return ok ? (int32_t)ntohl(reply) : 0;
}

void *FindWindowA(const char *className, const char *windowName)
{
    if ((className && strcmp(className, DISPATCHER_CLASS) != 0)
        || (windowName && strcmp(windowName, DISPATCHER_CAPTION) != 0))
        return NULL;
    return dispatcher_listening() ? DISPATCHER_WND : NULL;
}

int IsWindow(void *hWnd)
{
    return hWnd == DISPATCHER_WND && dispatcher_listening();
}

intptr_t SendMessageA(void *hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    if (hWnd != DISPATCHER_WND || msg != WM_COPYDATA)
        return 0;
    return send_copydata((const COPYDATASTRUCT *)lParam);
}
