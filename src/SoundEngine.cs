using System;
using System.Runtime.InteropServices;

/// <summary>
/// Handles DLL marshal casts
/// </summary>
class SoundEngine
{
    /// <summary>
    /// Release SoundEngine instance.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void DestroyEngine();
    
    /// <summary>
    /// Returns a string describing current device driver.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern string GetDeviceInfo();

    /// <summary>
    /// Returns current version of SoundEngine.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern string GetVersion();

    /// <summary>
    /// Shows the version dialog.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void ShowVersionDialog();

    /// <summary>
    /// Set SoundEngine sound output volume.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetTotalVolume(int Volume);

    /// <summary>
    /// Returns SoundEngine current volume.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int GetTotalVolume();

    /// <summary>
    /// Sets SoundEngine hearable sound buffers count (channel count).
    /// If the specified value exceeds the available physical hearable buffers,
    /// the function will ignore the specified value and set the following:
    /// 1. If input value is 0, then the channel count will be automatically determined (recommended method).
    /// 2. If input value is greater than 0, then the count will be configured to the maximum possible value.
    /// Empirically, the system will not be able to get maximum to available buffers count.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetChannelCount(int Count);

    /// <summary>
    /// Returns count of currently hearable sound buffers.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int GetChannelCount();

    /// <summary>
    /// Stop all hearable buffers. All hearable buffers will stop immediately.
    /// If you want a gentle way to stop sounds, you may want to use FadeOutAll() method.
    /// To keep away the chance of trapping the system, we recommend to always use this funcion in gentle way,
    /// which is FadeOutAll().
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void StopAll();

    /// <summary>
    /// Gradually decrease volume of sound sounds in all hearable buffers from
    /// total current volume to zero absolute during specified time in second.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void FadeOutAll(int FadeSeconds);


    /// <summary>
    /// Preload a sound file in buffer by specified name. Only .wav files are allowed with
    /// sampple rate 16000, bit rate 16 and mono channel.
    /// result is an index ID which will be used to play noise at the future tick by PlayNoise() funcion.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int PreloadNoise(String FileName);
    
    /// <summary>
    /// Playing noise (sound) at next available hearable buffer. Preloaded by PreloadNoise() function.
    /// Returns the noise-play-ID which is a position index in array of currently hearable sound buffers.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int PlayNoise(int PreloadID, bool Loop, ref UInt32 SoundPlayID);

    /// <summary>
    /// Set params of currently hearable noise (sound) by the result of PlayNoise(). Returns SoundPlayID as result.
    /// Note that this function uses the virtual range in the computing of sound position and volume physics, which
    /// is range of sarea -100 ~ 100 horizontally and range of -100 ~ 100 vertically.
    /// Avoid using this funcion, instead use SetNoiseParamsEx() function. This function is unaccurate.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int SetNoiseParams(UInt32 SoundPlayID, int Volume, int Balance);

    /// <summary>
    /// Other way of set params in two rational values: distance and angle instead of virtual volume and balance.
    /// We recommend to use this funcion than using SetNoiseParams.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int SetNoiseParamsEx(UInt32 SoundPlayID, int Distance, int Angle);

    /// <summary>
    /// Define maximum distance range where sounds should be hearable. Beyond this distance the sound ain't
    /// will not be hearable. Default range for this funcion is 2000 (which is absolutte).
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetMaxDistance(int Distance);

    /// <summary>
    /// Returns current range of hearable distance.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int GetMaxDistance();

    /// <summary>
    /// Stop a specified noise by SoundPlayID, which is the result of PlayNoise().
    /// Note that this is immediate way to stop noise. If you want to stop noise the fadeish-way, you want
    /// to use FadeOutNoise() funcion instead.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void StopNoise(UInt32 SoundPlayID);

    /// <summary>
    /// Stop all current noises. Use this funcion if you don't want to stop any prelayed noise. Note that this is
    /// immediate way to stop noise. If you want to stop noise the fadeish-way, you want
    /// to use FadeOutAllNoises() funcion instead.
    /// Note that certain ambients will play automatically. To stop them you have to use StopAll() function.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void StopAllNoises();


    /// <summary>
    /// Gradually decrease volume of a sound noise (specified by SoundPlayID) from
    /// current volume to zero absolute during specified time in second.
    /// The noise must be currently being in hearable buffer, which is the result by PlayNoise().
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int FadeOutNoise(UInt32 SoundPlayID, int FadeSeconds);

    /// <summary>
    /// Gradually decrease volume of sound noises from current volume to zero
    /// absolute during specified time in second. Noises that will not be faded out is manually specified noise and
    /// automatic ambient noises that are introduced as interlude during music playing.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void FadeOutAllNoises(int FadeSeconds);

    /// <summary>
    /// Set status of noise variation strategy. Is variation strategy is on (ture), then the noise volume and
    /// pitch will be slightly varied between 1~10% as default (you can define exact percentage by
    /// SetNoiseVariationRange() function) relative to default noise atttributes (volume and frequency).
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetNoiseVariation(bool Value);

    /// <summary>
    /// Returns status of noise variation strategy.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern bool GetNoiseVariation();

    /// <summary>
    /// Set status of noise transponation strategy. Is transponation strategy is on (true), then the noise volume is organically transponated
    /// by the SOM engine based on UI timespace alteration. In otherwords: the noise volume may change
    /// over time.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetNoiseTransponation(bool Value);

    /// <summary>
    /// Returns status of noise transponation strategy.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern bool GetNoiseTransponation();

    /// <summary>
    /// Sets noise volume globally.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetNoisesVolume(int Volume);

    /// <summary>
    /// Returns globtal noise volume.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int GetNoisesVolume();



    /// <summary>
    /// Register music and add it to affiliation scope. Music files should be located at is /Sounds/Music.
    /// Result is ID of registered music. Use this function to add new music dynamically during game.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int RegisterMusicFile(String MusicFile, EMusicAffiliation MusicAffiliation);

    /// <summary>
    /// Start music by default scope or by manually selected affiliation.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void StartMusic(EMusicAffiliation MusicAffiliation);

    /// <summary>
    /// Set music volume.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetMusicVolume(int Volume);

    /// <summary>
    /// Returns current music volume.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int GetMusicVolume();

    /// <summary>
    /// When set to false, the music track list went be browsed in orderly. False is default value.
    /// If set to true, the music track list went be browsed in randomly.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void SetShuffleMusicTracks(bool Shuffle);

    /// <summary>
    /// Returns current track browse mode.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern bool GetShuffleMusicTracks();

    /// <summary>
    /// Stop music immediately. If you want fadeish way, you may want to use FadeOutMusic().
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void StopMusic();

    /// <summary>
    /// Stop music with fadeish-out effect. Similar to FadeOutAll() and FadeOutAllNoises().
    /// There is no funcion FadeOutSpecifiedMusic() available atm.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void FadeOutMusic(int FadeSeconds);

    /// <summary>
    /// Returns the music file name that is currently playing.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern string GetCurrentTrack();

    /// <summary>
    /// Returns current music affiliation.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern EMusicAffiliation GetCurrentAffiliation();

    /// <summary>
    /// Returns current select music total seconds.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int GetTrackTotalSecs();

    /// <summary>
    /// Returns current select music seconds position.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int GetTrackCurrSecs();

    /// <summary>
    /// Convert seconds to time(hh:mm:ss) string.
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern string SecsToTimeStr(int Secs);


    /// <summary>
    /// Returns realtime FFT data (normal type), a native array of total bytes to copy with
    /// Marshal.Copy
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr GetFFTData(ref int total);

    /// <summary>
    /// Returns realtime FFT data (string delimited "-" type)
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern string GetFFTData2(ref int total);

    /// <summary>
    /// Returns realtime FFT data (out var type 1)
    /// </summary>
    [DllImport("SoundEngine.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void GetFFTDataEx([MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] out Byte[] FFTData, out int total);


}
