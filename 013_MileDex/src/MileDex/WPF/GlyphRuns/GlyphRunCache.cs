/*
 * Caches WPF GlyphRun objects keyed by their text, building each one from the current typeface and
 * em size through GlyphRunText. Changing either font setting empties the cache and raises
 * FontChanged, so holders of old runs can rebuild them. GetGlyphRun returns a cached run or falls
 * back to Add, which empties the whole cache once the entry count reaches the configured cap.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Media;

namespace MileDex.WPF.GlyphRuns
{
    public class GlyphRunCache : ConcurrentDictionary<string, GlyphRun>
    {
        public event EventHandler FontChanged;

        public Typeface Typeface {
            get => _typeface;
            set {
                // A typeface for which no glyph typeface can be made is rejected with a warning,
                // and the old typeface and cached runs stay in place.
                if (!_typeface.Equals(value)) {
                    if (!GlyphRunText.CanCreateGlyphTypeface(value)) {
                        Logger.WriteWarning($"Ignoring '{value.FontFamily}' Typeface change. No GlyphRunTypeface found. " +
                                            $"Keeping '{_typeface.FontFamily}'");
                        return;
                    }

                    _typeface = value;
                    HandleFontChange();
                }
            }
        }

        public double EmSize {
            private get => _emSize;
            set {
                if (value.IsZero()) {
                    throw new ArgumentException("emSize must be greater than 0!");
                }

                // Changes within 0.1 are ignored, so going from 12.0 to 12.05 keeps 12.0 and keeps
                // the cache filled.
                if (_emSize.IsClose(value, 0.1)) {
                    return;
                }

                _emSize = value;
                HandleFontChange();
            }
        }

        private Typeface _typeface = new Typeface("Calibri");
        private double _emSize = 12.0;
        private readonly int _clearMaxCapacity;
        private readonly string _name;

        public GlyphRunCache(string name, Typeface typeface, double emSize, int clearOnMaxCapacity = int.MaxValue) : base() {
            if (typeface == null) {
                throw new ArgumentNullException(nameof(typeface), "A typeface is required");
            }

            if (!GlyphRunText.CanCreateGlyphTypeface(typeface)) {
                Logger.WriteError($"Could not create GlyphRunCache with '{typeface}' Typeface. Using 'Arial' as fallback instead!");
                typeface = new Typeface("Arial");
            }

            _name = name;
            // Assigning through the setters applies their checks; no handler can be subscribed
            // yet, so no one receives the event raised here.
            Typeface = typeface;
            EmSize = emSize;
            _clearMaxCapacity = clearOnMaxCapacity;
        }

        public GlyphRun GetGlyphRun(string text, Point baselineOrigin = default(Point), bool addToCache = true)
        {
            // The key is the text alone, so a cached run keeps the baseline origin it was first
            // built with.
            if (!TryGetValue(text, out GlyphRun glyphRun)) {
                glyphRun = Add(text, baselineOrigin, addToCache);
            }

            return glyphRun;
        }

        public GlyphRun Add(string text, Point baselineOrigin = default(Point), bool addToCache = true)
        {
            // With a cap of 100, the 101st distinct text clears all 100 entries and then becomes
            // the only entry.
            if (Count >= _clearMaxCapacity) {
                Clear();
            }

            var glyphRun = GlyphRunText.Create(text, Typeface, EmSize, baselineOrigin);

            if (addToCache) {
                // If another thread added the same text first, its entry stays, but this call
                // still returns its own new run.
                TryAdd(text, glyphRun);
            }

            return glyphRun;
        }

        private void HandleFontChange()
        {
            // Clearing before raising the event means handlers that request runs again get ones
            // built with the new font.
            Clear();
            FontChanged?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
