/*
 * Synthesises sine tones as 16-bit mono 44.1 kHz PCM WAV data in memory and plays them with
 * SoundPlayer. PlayTone builds and plays a fresh tone on every call and then closes its stream.
 * CreateDit and CreateDash each build a faded tone into a static stream once, replay that stream
 * on later calls, and record in DitDelay or DashDelay how long the play call took beyond the
 * requested duration. Because the flags and streams are static, the first call's frequency,
 * duration and volume fix each tone for the life of the process.
 */
using System;
using System.Diagnostics;

using System.Media;
using System.IO;

namespace ZalleDor
{
    public class TonePlayer
    {

        public static void PlayTone(ushort frequency, int msDuration, ushort volume = 16383, bool synchronis = false)
        {
            // Builds the tone on the fly, so each call is delayed by the setup of the tone.
            MemoryStream mStrm = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mStrm);

            const double TAU = 2 * Math.PI;
            int formatChunkSize = 16;
            int headerSize = 8;
            short formatType = 1;
            short tracks = 1;
            int samplesPerSecond = 44100;
            short bitsPerSample = 16;
            short frameSize = (short)(tracks * ((bitsPerSample + 7) / 8));
            int bytesPerSecond = samplesPerSecond * frameSize;
            int waveSize = 4;
            // The sample count is truncated: 100 ms gives 44100 × 100 / 1000 = 4410 samples and
            // 8820 data bytes; the decimal cast keeps the product from overflowing int for long
            // durations.
            int numSamples = (int)((decimal)samplesPerSecond * msDuration / 1000);
            int dataChunkSize = numSamples * frameSize;
            // The size field counts everything after the first 8 header bytes: for 100 ms, 4 + 8 +
            // 16 + 8 + 8820 = 8856.
            int fileSize = waveSize + headerSize + formatChunkSize + headerSize + dataChunkSize;

            // Header fields are written in order as little-endian values; each variable's declared
            // type picks the Write overload, int giving 4 bytes and short 2, so changing a type
            // would shift the header.
            writer.Write(0x46464952);
            writer.Write(fileSize);
            writer.Write(0x45564157);
            writer.Write(0x20746D66);
            writer.Write(formatChunkSize);
            writer.Write(formatType);
            writer.Write(tracks);
            writer.Write(samplesPerSecond);
            writer.Write(bytesPerSecond);
            writer.Write(frameSize);
            writer.Write(bitsPerSample);
            writer.Write(0x61746164); 
            writer.Write(dataChunkSize);

            // Phase step per sample in radians: 440 Hz gives 2π × 440 / 44100 ≈ 0.0627.
            double theta = frequency * TAU / samplesPerSecond;

            double amp = volume >> 2; // amp = volume / 4
            for (int step = 0; step < numSamples; step++)
            {
                // Samples start at phase zero; since amp is at most 65535 >> 2 = 16383, the cast
                // to short cannot overflow for any volume.
                short s = (short)(amp * Math.Sin(theta * step));
                writer.Write(s);
            }

            // Writing left the position at the end, so the stream is rewound before playing.
            mStrm.Seek(0, SeekOrigin.Begin);
            // PlaySync returns only after playback, so the stream is closed below only once the
            // sound has finished.
            if (synchronis)
                new SoundPlayer(mStrm).PlaySync();
            else
            {
                // Play reads the sound later, so the player loads its own copy before the stream
                // is closed below.
                SoundPlayer player = new SoundPlayer(mStrm);
                player.Load();
                player.Play();
            }


            writer.Close();
            mStrm.Close();
        }

        /// <summary>
        /// After the first call the tone is not rebuilt, so a different frequency, duration or
        /// volume has no effect on it; msDuration is still used for DitDelay.
        /// </summary>
        public static void CreateDit(ushort frequency, int msDuration, ushort volume = 16383, bool synchronis = false)
        {
            // The tone is built once on the first call and the stream is reused afterwards

        if (!DitCreated)
        {
            DitCreated = true;    
            mStrmDit = new MemoryStream();
            writerDit = new BinaryWriter(mStrmDit);

            const double TAU = 2 * Math.PI;
            int formatChunkSize = 16;
            int headerSize = 8;
            short formatType = 1;
            short tracks = 1;
            int samplesPerSecond = 44100;
            short bitsPerSample = 16;
            short frameSize = (short)(tracks * ((bitsPerSample + 7) / 8));
            int bytesPerSecond = samplesPerSecond * frameSize;
            int waveSize = 4;
            int numSamples = (int)((decimal)samplesPerSecond * msDuration / 1000);
            int dataChunkSize = numSamples * frameSize;
            int fileSize = waveSize + headerSize + formatChunkSize + headerSize + dataChunkSize;

            writerDit.Write(0x46464952);
            writerDit.Write(fileSize);
            writerDit.Write(0x45564157);
            writerDit.Write(0x20746D66);
            writerDit.Write(formatChunkSize);
            writerDit.Write(formatType);
            writerDit.Write(tracks);
            writerDit.Write(samplesPerSecond);
            writerDit.Write(bytesPerSecond);
            writerDit.Write(frameSize);
            writerDit.Write(bitsPerSample);
            writerDit.Write(0x61746164);
            writerDit.Write(dataChunkSize);

            double theta = frequency * TAU / samplesPerSecond;

            double amp = volume >> 2; // amp = volume / 4
                for (int step = 0; step < numSamples; step++)
                {
                    double tempamp = amp;
                    // Linear fade over 120 samples, about 2.7 ms, at each end: step 0 gets 1/120
                    // of the amplitude, step 119 gets the full amplitude, and the last sample,
                    // numSamples - 1, again gets 1/120. In tones shorter than 240 samples the
                    // ramps overlap and the fade-out wins.
                    if (step < 120)
                    {
                        tempamp = amp * (step + 1) / 120.0;
                    }
                    if (step > numSamples-120)
                    {            
                        tempamp = amp * (numSamples-step) / 120.0;
                    }
                    short s = (short)(tempamp * Math.Sin(theta * step));
                    writerDit.Write(s);
                }
            }


            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Rewound on every call; the writer and stream stay open so the same data can be
            // replayed.
            mStrmDit.Seek(0, SeekOrigin.Begin);
            if (synchronis)
                new SoundPlayer(mStrmDit).PlaySync();
            else
                new SoundPlayer(mStrmDit).Play();
            stopwatch.Stop();

            // With synchronis the timing covers the whole tone, so subtracting msDuration leaves
            // the overhead, e.g. a 100 ms dit whose call takes 112 ms gives 12; without it only
            // the start of playback is timed.
            DitDelay = (int) stopwatch.ElapsedMilliseconds - msDuration;
           
           


           

        }

        /// <summary>
        /// Same steps as CreateDit with its own stream, flag and DashDelay, so the dash tone is
        /// built and kept independently of the dit.
        /// </summary>
        public static void CreateDash(ushort frequency, int msDuration, ushort volume = 16383, bool synchronis = false)
        {
            // The tone is built once on the first call and the stream is reused afterwards

            if (!DashCreated)
            {
                DashCreated = true;
                mStrmDash = new MemoryStream();
                writerDash = new BinaryWriter(mStrmDash);

                const double TAU = 2 * Math.PI;
                int formatChunkSize = 16;
                int headerSize = 8;
                short formatType = 1;
                short tracks = 1;
                int samplesPerSecond = 44100;
                short bitsPerSample = 16;
                short frameSize = (short)(tracks * ((bitsPerSample + 7) / 8));
                int bytesPerSecond = samplesPerSecond * frameSize;
                int waveSize = 4;
                int numSamples = (int)((decimal)samplesPerSecond * msDuration / 1000);
                int dataChunkSize = numSamples * frameSize;
                int fileSize = waveSize + headerSize + formatChunkSize + headerSize + dataChunkSize;

                writerDash.Write(0x46464952);
                writerDash.Write(fileSize);
                writerDash.Write(0x45564157);
                writerDash.Write(0x20746D66);
                writerDash.Write(formatChunkSize);
                writerDash.Write(formatType);
                writerDash.Write(tracks);
                writerDash.Write(samplesPerSecond);
                writerDash.Write(bytesPerSecond);
                writerDash.Write(frameSize);
                writerDash.Write(bitsPerSample);
                writerDash.Write(0x61746164);
                writerDash.Write(dataChunkSize);

                double theta = frequency * TAU / samplesPerSecond;

                double amp = volume >> 2; // amp = volume / 4
                for (int step = 0; step < numSamples; step++)
                {
                    double tempamp = amp;
                    if (step < 120)
                    {
                        tempamp = amp * (step + 1) / 120.0;
                    }
                    if (step > numSamples - 120)
                    {
                        tempamp = amp * (numSamples - step) / 120.0;
                    }
                    short s = (short)(tempamp * Math.Sin(theta * step));
                    writerDash.Write(s);
                }
            }

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            mStrmDash.Seek(0, SeekOrigin.Begin);
            if (synchronis)
                new SoundPlayer(mStrmDash).PlaySync();
            else
                new SoundPlayer(mStrmDash).Play();
            stopwatch.Stop();

            DashDelay = (int) stopwatch.ElapsedMilliseconds - msDuration;

        }

        /// <summary>
        /// Replaced on the first CreateDit or CreateDash call before anything is played, so these
        /// initial streams are never played.
        /// </summary>
        private static MemoryStream mStrmDit = new MemoryStream();
        private static BinaryWriter writerDit = new BinaryWriter(mStrmDit);

        private static MemoryStream mStrmDash = new MemoryStream();
        private static BinaryWriter writerDash = new BinaryWriter(mStrmDash);

        /// <summary>
        /// Public and writable; setting DitCreated or DashCreated back to false makes the next call
        /// rebuild that tone with its current arguments.
        /// </summary>
        public static int DitDelay = 0;
        public static int DashDelay = 0;
        public static bool DitCreated = false;
        public static bool DashCreated = false;
    }
}
