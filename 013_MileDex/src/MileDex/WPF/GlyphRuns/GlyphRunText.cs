/*
 * Builds a GlyphRun that draws a string in a given typeface, taking glyph indices and advance
 * widths straight from the font's tables. Create throws when the typeface has no glyph typeface,
 * so callers check CanCreateGlyphTypeface first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MileDex.WPF.GlyphRuns {
	public static class GlyphRunText {
		public static bool CanCreateGlyphTypeface(Typeface typeface) {
			return typeface.TryGetGlyphTypeface(out var _);
		}

		public static GlyphRun Create(string text, Typeface typeface, double emSize, Point baselineOrigin = default(Point)) {
			if (text.None()) throw new InvalidOperationException("Empty GlyphRunText is not allowed");
			if (typeface.TryGetGlyphTypeface(out var glyphTypeface) == false)
				throw new ArgumentException($"{typeface.FontFamily}: No GlyphTypeface found - should check CanCreateGlyphTypeface ion advance");
			// Baseline is a fraction of the em, so emSize here sets the baseline height. Emsize 20
			// with Baseline 0.8 renders at 25, placing the baseline 20 units below the top.
			double baselineFactor = emSize / glyphTypeface.Baseline;
			var glyphIndices = new ushort[text.Length];
			var advanceWidths = new double[text.Length];
			IDictionary<int, ushort> characterToGlyphMap = glyphTypeface.CharacterToGlyphMap;
			for (int i = 0; i < text.Length; i++) {
				ushort glyphIndex = 0;
				char character = text[i];
				// A character the font lacks is drawn as its space glyph, or as glyph 0 if there
				// is no space either.
				if (characterToGlyphMap.ContainsKey(character))
					// normal glyphIndex value
					glyphIndex = characterToGlyphMap[character];
				else if (characterToGlyphMap.ContainsKey(32))
					// show space character if want -> characterToGlyphMap[32]
					glyphIndex = characterToGlyphMap[32];
				glyphIndices[i] = glyphIndex;
				// Advance widths are em fractions, scaled by the same factor; 0.5 becomes 12.5 at
				// factor 25.
				advanceWidths[i] = glyphTypeface.AdvanceWidths[glyphIndex] * baselineFactor;
			}
			// Left-to-right and horizontal, with no per-glyph offsets.
			GlyphRun glyphRun = new GlyphRun(
				glyphTypeface: glyphTypeface,
				bidiLevel: 0,
				isSideways: false,
				renderingEmSize: baselineFactor,
				glyphIndices: glyphIndices,
				baselineOrigin: baselineOrigin,
				advanceWidths: advanceWidths,
				glyphOffsets: null,
				characters: null,
				deviceFontName: null,
				clusterMap: null,
				caretStops: null,
				language: null
			);
			return glyphRun;
		}
	}
}
