/* Stand-in for the game's native sound engine (SoundEngine.dll), built by the stubs project into
   libSoundEngine.so. It plays nothing: it keeps what is set and hands it back, and hands out ids.
   Only the functions that the library calls are here. A C# bool arrives as a 4-byte int, and a
   returned string is freed by the runtime, so each call returns a fresh copy. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

static int music_volume = 100, noises_volume = 100, total_volume = 100;
static int32_t noise_transponation, noise_variation, shuffle_music_tracks;
static int next_noise_id, next_play_id;

int PreloadNoise(const char *file_name) { (void)file_name; return next_noise_id++; }

int PlayNoise(int preload_id, int32_t loop, uint32_t *sound_play_id)
{
	(void)preload_id; (void)loop;
	*sound_play_id = (uint32_t)next_play_id;
	return next_play_id++;
}

void StartMusic(int affiliation) { (void)affiliation; }

char *GetVersion(void) { return strdup("SoundEngine stand-in 1.0 (plays nothing)"); }

int GetMusicVolume(void) { return music_volume; }
void SetMusicVolume(int volume) { music_volume = volume; }
int GetNoisesVolume(void) { return noises_volume; }
void SetNoisesVolume(int volume) { noises_volume = volume; }
int GetTotalVolume(void) { return total_volume; }
void SetTotalVolume(int volume) { total_volume = volume; }
int32_t GetNoiseTransponation(void) { return noise_transponation; }
void SetNoiseTransponation(int32_t value) { noise_transponation = value != 0; }
int32_t GetNoiseVariation(void) { return noise_variation; }
void SetNoiseVariation(int32_t value) { noise_variation = value != 0; }
int32_t GetShuffleMusicTracks(void) { return shuffle_music_tracks; }
void SetShuffleMusicTracks(int32_t shuffle) { shuffle_music_tracks = shuffle != 0; }
