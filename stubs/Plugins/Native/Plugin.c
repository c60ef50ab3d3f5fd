/* Stands in for the phone's video picker (native library "Plugin"): it answers at once with the picked video's path. */
#include <stdio.h>

typedef void (*SendMessage)(const char *obj, const char *method, const char *arg);
static SendMessage send_message;
static char picked[4096];

/* The engine's side: its UnitySendMessage and the video that the phone's user picks ("" for none). */
void SetUnityPlayer(SendMessage send, const char *video)
{
    send_message = send;
    snprintf(picked, sizeof picked, "%s", video ? video : "");
}

void OpenVideoPicker(const char *obj, const char *method)
{
    if (send_message && picked[0])
        send_message(obj, method, picked);
}
