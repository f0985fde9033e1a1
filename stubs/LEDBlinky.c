/* Stand-in for LEDBlinky.exe, the LED controller program. It owns the window class TfrmLEDBlinky,
   as stubs/user32.c sees a window: a Linux abstract Unix socket of that name. For each WM_COPYDATA
   message it prints a line with dwData and the text received, and answers 0 (handled). It runs
   until it is ended. */
#include <stddef.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <sys/socket.h>
#include <sys/un.h>

#define CLASS_NAME "TfrmLEDBlinky"

int main(void)
{
    struct sockaddr_un Address = { AF_UNIX, "\0" CLASS_NAME };
    char Message[65536];
    int Answer = 0;
    int Window = socket(AF_UNIX, SOCK_SEQPACKET, 0);
    int Client;
    ssize_t Length;

    if (bind(Window, (struct sockaddr *)&Address, offsetof(struct sockaddr_un, sun_path) + sizeof CLASS_NAME) < 0 ||
        listen(Window, 8) < 0) {
        fprintf(stderr, "LEDBlinky: window class " CLASS_NAME " is taken: another LEDBlinky is running.\n");
        return 1;
    }
    printf("LEDBlinky: window " CLASS_NAME " open, handle %d\n", (int)getpid());
    fflush(stdout);

    for (;;) {
        Client = accept(Window, NULL, NULL);
        /* A message is dwData, cbData, then the cbData bytes of the text. A window lookup sends
           nothing. */
        Length = recv(Client, Message, sizeof Message - 1, 0);
        if (Length >= 2 * (ssize_t)sizeof(int)) {
            Message[Length] = 0;
            printf("dwData=%d %s\n", *(int *)Message, Message + 2 * sizeof(int));
            fflush(stdout);
            send(Client, &Answer, sizeof Answer, MSG_NOSIGNAL);
        }
        close(Client);
    }
}
