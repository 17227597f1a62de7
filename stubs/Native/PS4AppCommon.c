/*
 * Stand-in for the PS4AppCommon native plugin (the platform's capture restrictions:
 * screenshots, video recording, live streaming, Share Play). Each call answers 0 (success)
 * and writes one line to standard error telling what it did.
 */
#include <stdio.h>

static int Report(const char *what)
{
    fprintf(stderr, "PS4AppCommon: %s\n", what);
    fflush(stderr);
    return 0;
}

int InitializeScreenShot(void) { return Report("screenshot library initialized"); }
int ForbitScreenShot(void) { return Report("screenshots forbidden"); }
int TerminateScreenShot(void) { return Report("screenshot library terminated"); }

int InitializeVideoRecording(void) { return Report("video recording library initialized"); }
int ForbitVideoRecording(void) { return Report("video recording forbidden"); }
int TerminateVideoRecording(void) { return Report("video recording library terminated"); }

int InitializeGameLiveStreaming(void) { return Report("live streaming library initialized"); }
int ForbitLiveStreaming(void) { return Report("live streaming forbidden"); }
int TerminateGameLiveStreaming(void) { return Report("live streaming library terminated"); }

int InitializeSharePlay(void) { return Report("Share Play library initialized"); }
int ForbitSharePlay(void) { return Report("Share Play forbidden"); }
int TerminateSharePlay(void) { return Report("Share Play library terminated"); }
