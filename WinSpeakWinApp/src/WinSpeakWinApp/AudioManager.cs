/*
 * Records microphone audio into a new WAV file in a per-product folder under the system temp path,
 * and lists the available input devices. StartRecording builds the capture object, the file writer
 * and their event handlers. Each buffer delivered by capture is appended to the file and flushed.
 * When capture stops, the handler disposes the writer and the capture object. StopRecording only
 * requests the stop, so the file is complete only after RecordingStopped has run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NAudio.Wave;
using System.IO;

namespace WinSpeakWinApp
{
    class AudioManager
    {
        /// <summary>
        /// Both fields are replaced on each StartRecording call and released by the
        /// RecordingStopped handler.
        /// </summary>
        private WaveInEvent waveIn;
        private WaveFileWriter writer;

        public bool Recording { get; set; }
        private string _outputFilePath;
        public static List<string> GetAudioInputDevices()
        {
            var devices = new List<string>();
            // Any failure while querying devices is swallowed, so callers get the names collected
            // so far, possibly an empty list.
            try
            {
                for (int i = 0; i < WaveIn.DeviceCount; i++)
                {
                    var capabilities = WaveIn.GetCapabilities(i);
                    // A null product name becomes an empty string, so list indexes still match
                    // device numbers.
                    devices.Add(capabilities.ProductName ?? "");
                }

            }
            catch (Exception)
            {
            }

            return devices;
        }

        public static string GetAudioTempFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), WinUtils.AssemblyProduct);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }
        public static void CleanUpAuioFileInTempFolder()
        {
            // Only .wav files are removed; other files and the folder itself remain.
            string[] filePaths = Directory.GetFiles(GetAudioTempFolder(), "*.wav");
            foreach(string filePath in filePaths)
            {
                WinUtils.DeleteFile(filePath);
            }
        }

        public string StartRecording()
        {
            // Path.GetRandomFileName yields a name like abc12def.xyz, so the file becomes
            // abc12def.xyz.wav.
            _outputFilePath = Path.Combine(GetAudioTempFolder(), Path.GetRandomFileName() + ".wav");

            // The default format is 16-bit, so a 5000 ms buffer carries up to 44100 × 2 × 5 =
            // 441000 bytes per DataAvailable event.
            waveIn = new WaveInEvent
            {
                WaveFormat = new WaveFormat(44100, 1), // 44.1kHz Mono
                BufferMilliseconds = 5000
            };

            // 实时将音频数据写入文件（每次缓冲区数据可用时触发）
            waveIn.DataAvailable += (s, e) =>
            {
                // 立即写入数据（确保流实时性）
                writer?.Write(e.Buffer, 0, e.BytesRecorded);

                // 强制刷新缓冲区到磁盘（确保无内存堆积）
                writer?.Flush();
            };

            waveIn.RecordingStopped += (s, e) =>
            {
                // 确保最后一次写入已提交
                writer?.Dispose();
                // Once writer is null, the null-conditional calls make any late DataAvailable
                // event a no-op.
                writer = null;
                waveIn.Dispose();

            };

            // 初始化 WAV 文件写入器
            writer = new WaveFileWriter(_outputFilePath, waveIn.WaveFormat);

            Recording = true;
            // The writer is created before capture starts, otherwise the null checks would drop
            // early buffers.
            waveIn.StartRecording();
            return _outputFilePath;
        }

        public void StopRecording()
        {
            // waveIn is disposed by the RecordingStopped handler, once the capture thread has
            // written the last buffers; disposing it here raced with that thread and threw when
            // the second Dispose found the device already closed.
            waveIn?.StopRecording();
            // The flag drops at once, while the file may still receive its last buffers until
            // RecordingStopped runs.
            Recording = false;
        }
    }
}
