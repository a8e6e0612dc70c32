/*
 * sdlib_android.c: stands in for the native sound library that Sound.cs loads through
 * DllImport("sdlib_android"). It plays nothing. It only keeps the state that a caller can ask
 * about, so the game's sound code can run and be tested on a machine without the library.
 * It exports only the functions that Sound.cs calls, and SoundCtrl_GetVolume, through which a
 * test reads a volume back.
 *
 * Rules of the stand-in:
 *  - Ids. Bank ids and sound ids count up from 1 and are never reused while the library is
 *    loaded. Id 0 means "none" and is never given out.
 *  - Banks. SdSoundSystem_AddData(data) keeps only the length of data, not the pointer or the
 *    bytes, and returns a new bank id. It returns 0 when data is NULL or when all 64 bank slots
 *    are taken. The length in bytes is malloc_usable_size(data): the caller must have allocated
 *    data with malloc (Marshal.AllocHGlobal is malloc on Linux). malloc may round the size up a
 *    little, so an empty file still gives about 24 bytes.
 *    SdSoundSystem_AddStreamDataFromPath(path) returns a bank whose length is the file's size,
 *    or 0 when the file cannot be opened.
 *    SdSoundSystem_RemoveData(bank) stops the bank's sounds and frees the slot. It returns 0,
 *    or -1 for an unknown bank id.
 *  - Time. A sound lasts one millisecond per byte of its bank's data. Its clock is measured
 *    with CLOCK_MONOTONIC and starts at SoundCtrl_Start. The clock does not run while the library
 *    is suspended (SdSoundSystem_Suspend, until SdSoundSystem_Resume; a flag, not a count). No
 *    bank loops, so every sound ends after its length.
 *  - Sounds. SdSoundSystem_CreateSound(bank, index) returns a new sound id, or 0 for an unknown
 *    bank id. The index is only recorded. The table has 256 slots; when it is full, the slot
 *    of a sound whose time is over is reused, and if there is none the call returns 0.
 *    A sound exists from CreateSound until it is stopped or its time is over:
 *    SoundCtrl_IsExist returns 1 then, and 0 for id 0, for an unknown or stopped sound, and for
 *    a sound whose time is over.
 *    SoundCtrl_Start (re)starts the clock from zero, even on a sound whose time was over; it
 *    returns 0, or -1 for an unknown id.
 *    SoundCtrl_Stop removes the sound at once, and its id becomes unknown.
 *  - Settings. The transTimeMSec arguments (fades) are ignored: every change happens at once.
 *    The volume (default 1.0) is stored as given. GetVolume returns the stored volume, or 0.0
 *    for an unknown id.
 *  - System. Create ignores its configuration string and returns 0. The two StartTimer calls
 *    do nothing: the clocks are read only when asked. Release stops every sound and forgets
 *    every bank and the suspend flag. Suspend and Resume return 0.
 *  - Log. Every start prints "sdlib: start sound ID (bank BANK, index INDEX)". Every sound
 *    taken away by a call (SoundCtrl_Stop, RemoveData of its bank, Release) prints
 *    "sdlib: stop sound ID". A sound whose time runs out prints nothing. A volume that changes
 *    prints "sdlib: sound ID volume V". Suspend and Resume print "sdlib: suspend" and
 *    "sdlib: resume" when they change the flag; Release prints "sdlib: release" after the
 *    stops. Lines go to stdout, flushed after each one. If the environment variable SDLIB_LOG
 *    names a file, the lines are appended to that file instead. The variable is read for every
 *    line.
 *  - Calls are expected from one thread, as the game makes them.
 */
#define _GNU_SOURCE
#include <malloc.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

#define MAX_BANKS 64
#define MAX_SOUNDS 256

typedef struct {
	int id;                 /* 0: free slot */
	long long length_ms;
} Bank;

typedef struct {
	int id;                 /* 0: free slot */
	int bank;
	int index;
	long long length_ns;
	int started;
	long long run_ns;       /* clock time counted up to 'since' */
	long long since_ns;     /* when the clock last started to run or was last settled */
	float volume;
} Sound;

static Bank g_banks[MAX_BANKS];
static Sound g_sounds[MAX_SOUNDS];
static int g_next_bank = 1;
static int g_next_sound = 1;
static int g_suspended;

static void say(const char *fmt, ...)
{
	const char *path = getenv("SDLIB_LOG");
	FILE *f = NULL;
	va_list ap;

	if (path != NULL && path[0] != '\0')
		f = fopen(path, "a");
	va_start(ap, fmt);
	vfprintf(f != NULL ? f : stdout, fmt, ap);
	va_end(ap);
	if (f != NULL) {
		fclose(f);
	} else {
		fflush(stdout);
	}
}

static int next_id(int *counter)
{
	int id = *counter;
	*counter = (id >= 0x7fffffff) ? 1 : id + 1;
	return id;
}

static long long now_ns(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return (long long)ts.tv_sec * 1000000000LL + ts.tv_nsec;
}

static int is_running(const Sound *s)
{
	return s->started && !g_suspended;
}

static long long elapsed_ns(const Sound *s)
{
	return s->run_ns + (is_running(s) ? now_ns() - s->since_ns : 0);
}

/* Counts the clock up to now; call before changing started or the suspend flag. */
static void settle(Sound *s)
{
	s->run_ns = elapsed_ns(s);
	s->since_ns = now_ns();
}

static int is_over(const Sound *s)
{
	return elapsed_ns(s) >= s->length_ns;
}

static Bank *find_bank(int id)
{
	int i;
	if (id == 0)
		return NULL;
	for (i = 0; i < MAX_BANKS; i++)
		if (g_banks[i].id == id)
			return &g_banks[i];
	return NULL;
}

static Sound *find_sound(int id)
{
	int i;
	if (id == 0)
		return NULL;
	for (i = 0; i < MAX_SOUNDS; i++)
		if (g_sounds[i].id == id)
			return &g_sounds[i];
	return NULL;
}

static int add_bank(long long length_ms)
{
	int i;
	for (i = 0; i < MAX_BANKS; i++) {
		if (g_banks[i].id == 0) {
			g_banks[i].id = next_id(&g_next_bank);
			g_banks[i].length_ms = length_ms;
			return g_banks[i].id;
		}
	}
	return 0;
}

static void stop_sound(Sound *s)
{
	say("sdlib: stop sound %d\n", s->id);
	s->id = 0;
}

int SdSoundSystem_Create(const char *config)
{
	(void)config;
	return 0;
}

void SdSoundSystem_Release(void)
{
	int i;
	for (i = 0; i < MAX_SOUNDS; i++)
		if (g_sounds[i].id != 0)
			stop_sound(&g_sounds[i]);
	for (i = 0; i < MAX_BANKS; i++)
		g_banks[i].id = 0;
	g_suspended = 0;
	say("sdlib: release\n");
}

int SdSoundSystem_Suspend(void)
{
	int i;
	if (!g_suspended) {
		for (i = 0; i < MAX_SOUNDS; i++)
			if (g_sounds[i].id != 0)
				settle(&g_sounds[i]);
		g_suspended = 1;
		say("sdlib: suspend\n");
	}
	return 0;
}

int SdSoundSystem_Resume(void)
{
	int i;
	if (g_suspended) {
		g_suspended = 0;
		for (i = 0; i < MAX_SOUNDS; i++)
			if (g_sounds[i].id != 0)
				g_sounds[i].since_ns = now_ns();
		say("sdlib: resume\n");
	}
	return 0;
}

void SdSoundSystem_StartTimerMSEC(int intervalTimeMSec, int priority)
{
	(void)intervalTimeMSec;
	(void)priority;
}

void SdSoundSystem_StartTimerVSYNC(int intervalTimeMSec, int priority)
{
	(void)intervalTimeMSec;
	(void)priority;
}

int SdSoundSystem_AddData(void *scdBin)
{
	if (scdBin == NULL)
		return 0;
	return add_bank((long long)malloc_usable_size(scdBin));
}

int SdSoundSystem_AddStreamDataFromPath(const char *akbFilePath)
{
	FILE *f;
	long size;

	if (akbFilePath == NULL || (f = fopen(akbFilePath, "rb")) == NULL)
		return 0;
	size = (fseek(f, 0, SEEK_END) == 0) ? ftell(f) : -1;
	fclose(f);
	if (size < 0)
		return 0;
	return add_bank((long long)size);
}

int SdSoundSystem_RemoveData(int bankID)
{
	int i;
	Bank *b = find_bank(bankID);
	if (b == NULL)
		return -1;
	for (i = 0; i < MAX_SOUNDS; i++)
		if (g_sounds[i].id != 0 && g_sounds[i].bank == bankID)
			stop_sound(&g_sounds[i]);
	b->id = 0;
	return 0;
}

int SdSoundSystem_CreateSound(int bankID, int soundIndex)
{
	int i;
	Sound *s = NULL;
	Bank *b = find_bank(bankID);

	if (b == NULL)
		return 0;
	for (i = 0; i < MAX_SOUNDS && s == NULL; i++)
		if (g_sounds[i].id == 0)
			s = &g_sounds[i];
	for (i = 0; i < MAX_SOUNDS && s == NULL; i++)
		if (is_over(&g_sounds[i]))
			s = &g_sounds[i];
	if (s == NULL)
		return 0;
	s->id = next_id(&g_next_sound);
	s->bank = bankID;
	s->index = soundIndex;
	s->length_ns = b->length_ms * 1000000LL;
	s->started = 0;
	s->run_ns = 0;
	s->since_ns = now_ns();
	s->volume = 1.0f;
	return s->id;
}

int SdSoundSystem_SoundCtrl_Start(int soundID, int transTimeMSec)
{
	Sound *s = find_sound(soundID);
	(void)transTimeMSec;
	if (s == NULL)
		return -1;
	s->started = 1;
	s->run_ns = 0;
	s->since_ns = now_ns();
	say("sdlib: start sound %d (bank %d, index %d)\n", s->id, s->bank, s->index);
	return 0;
}

void SdSoundSystem_SoundCtrl_Stop(int soundID, int transTimeMSec)
{
	Sound *s = find_sound(soundID);
	(void)transTimeMSec;
	if (s != NULL)
		stop_sound(s);
}

int SdSoundSystem_SoundCtrl_IsExist(int soundID)
{
	Sound *s = find_sound(soundID);
	return (s != NULL && !is_over(s)) ? 1 : 0;
}

void SdSoundSystem_SoundCtrl_SetVolume(int soundID, float volume, int transTimeMSec)
{
	Sound *s = find_sound(soundID);
	(void)transTimeMSec;
	if (s != NULL && s->volume != volume) {
		s->volume = volume;
		say("sdlib: sound %d volume %.2f\n", s->id, volume);
	}
}

float SdSoundSystem_SoundCtrl_GetVolume(int soundID)
{
	Sound *s = find_sound(soundID);
	return (s != NULL) ? s->volume : 0.0f;
}
