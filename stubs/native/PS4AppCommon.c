/* Stand-in for the PS4 platform plugin (PS4AppCommon), whose functions the SystemRestrict classes import:
   video recording (PS4VideoRecodingRestrict), live streaming, share play and screenshots (the
   PS4LiveStreamingRestrict, PS4SharePlayRestrict and PS4ScreenShotRestrict classes).
   Every entry point answers 0 (SCE_OK, success). */

#define SCE_OK 0

int InitializeVideoRecording(void) { return SCE_OK; }
int ForbitVideoRecording(void) { return SCE_OK; }
int TerminateVideoRecording(void) { return SCE_OK; }

int InitializeLiveStreaming(void) { return SCE_OK; }
int ForbitLiveStreaming(void) { return SCE_OK; }
int TerminateLiveStreaming(void) { return SCE_OK; }

int InitializeSharePlay(void) { return SCE_OK; }
int ForbitSharePlay(void) { return SCE_OK; }
int TerminateSharePlay(void) { return SCE_OK; }

int InitializeScreenShot(void) { return SCE_OK; }
int ForbitScreenShot(void) { return SCE_OK; }
int TerminateScreenShot(void) { return SCE_OK; }
