/* Stand-in for the microphone (winmm.dll waveIn calls, as NAudio 1.10's WaveInEvent makes them),
 * built by stubs/start as libwinmm.so. One device plays the 44.1 kHz mono 16-bit WAV file named
 * by WINSPEAK_MIC_WAV (silence after its end, or without one) in real time into the buffers
 * queued with waveInAddBuffer. WaveInEvent waits on an event that only Windows can signal, so the
 * filled buffers reach it when the recording stops (waveInReset, then its own Set). */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct wavehdr {
    char *data;
    uint32_t bufferLength, bytesRecorded;
    uintptr_t user;
    uint32_t flags, loops;
    struct wavehdr *next;
    uintptr_t reserved;
} WAVEHDR;

enum { WHDR_DONE = 1, WHDR_PREPARED = 2, WHDR_INQUEUE = 0x10, MAX_QUEUE = 64, MMSYSERR_INVALHANDLE = 5 };

typedef struct {
    FILE *wav;
    WAVEHDR *queue[MAX_QUEUE];
    int count, running;
    pthread_t thread;
    pthread_mutex_t lock;
} Device;

int waveInGetNumDevs(void) { return 1; }

/* WAVEINCAPS2: product name of 32 chars, one byte each or UTF-16 as the size shows. */
int waveInGetDevCaps(intptr_t id, uint8_t *caps, int size)
{
    const char *name = "WAV file microphone";
    int wide = size > 100;
    memset(caps, 0, size);
    for (int i = 0; name[i]; i++)
        caps[8 + (wide ? 2 * i : i)] = name[i];
    caps[8 + (wide ? 64 : 32) + 4] = 1; /* one channel */
    return 0;
}

int waveInOpen(Device **handle, intptr_t id, void *format, intptr_t callback, intptr_t instance, int flags)
{
    Device *device = calloc(1, sizeof(Device));
    const char *path = getenv("WINSPEAK_MIC_WAV");
    char chunk[8];
    uint32_t size;
    pthread_mutex_init(&device->lock, NULL);
    if (path && (device->wav = fopen(path, "rb"))) {
        fseek(device->wav, 12, SEEK_SET); /* RIFF header, then chunks up to "data" */
        while (fread(chunk, 1, 8, device->wav) == 8 && memcmp(chunk, "data", 4) != 0) {
            memcpy(&size, chunk + 4, 4);
            fseek(device->wav, size + (size & 1), SEEK_CUR);
        }
    }
    *handle = device;
    return 0;
}

/* NAudio calls on after closing, with a null handle, as winmm allows. */
#define CHECK(device) if (!(device)) return MMSYSERR_INVALHANDLE

int waveInPrepareHeader(Device *device, WAVEHDR *header, int size) { CHECK(device); header->flags |= WHDR_PREPARED; return 0; }

int waveInUnprepareHeader(Device *device, WAVEHDR *header, int size) { CHECK(device); header->flags &= ~WHDR_PREPARED; return 0; }

int waveInAddBuffer(Device *device, WAVEHDR *header, int size)
{
    CHECK(device);
    pthread_mutex_lock(&device->lock);
    header->bytesRecorded = 0;
    header->flags = (header->flags & ~WHDR_DONE) | WHDR_INQUEUE;
    if (device->count < MAX_QUEUE)
        device->queue[device->count++] = header;
    pthread_mutex_unlock(&device->lock);
    return 0;
}

/* Marks the first queued buffer done and takes it out of the queue. Called under the lock. */
static void done(Device *device)
{
    device->queue[0]->flags = (device->queue[0]->flags & ~WHDR_INQUEUE) | WHDR_DONE;
    memmove(device->queue, device->queue + 1, --device->count * sizeof(WAVEHDR *));
}

/* Every 50 ms, 50 ms of sound (4410 bytes) into the first queued buffer. */
static void *play(void *arg)
{
    Device *device = arg;
    while (device->running) {
        usleep(50000);
        pthread_mutex_lock(&device->lock);
        for (uint32_t left = 4410; left > 0 && device->count > 0;) {
            WAVEHDR *header = device->queue[0];
            uint32_t n = header->bufferLength - header->bytesRecorded;
            if (n > left)
                n = left;
            char *to = header->data + header->bytesRecorded;
            size_t read = device->wav ? fread(to, 1, n, device->wav) : 0;
            memset(to + read, 0, n - read);
            header->bytesRecorded += n;
            left -= n;
            if (header->bytesRecorded == header->bufferLength)
                done(device);
        }
        pthread_mutex_unlock(&device->lock);
    }
    return NULL;
}

int waveInStart(Device *device)
{
    CHECK(device);
    device->running = 1;
    return pthread_create(&device->thread, NULL, play, device);
}

int waveInStop(Device *device)
{
    CHECK(device);
    if (device->running) {
        device->running = 0;
        pthread_join(device->thread, NULL);
    }
    return 0;
}

int waveInReset(Device *device)
{
    CHECK(device);
    waveInStop(device);
    pthread_mutex_lock(&device->lock);
    while (device->count > 0)
        done(device);
    pthread_mutex_unlock(&device->lock);
    return 0;
}

int waveInClose(Device *device)
{
    CHECK(device);
    waveInStop(device);
    if (device->wav)
        fclose(device->wav);
    free(device);
    return 0;
}
