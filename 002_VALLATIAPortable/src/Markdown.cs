/*
 * Converts Markdown to HTML with CommonMark and wraps it in a complete page with small heading and
 * body font sizes and a grey background. When base64 TrueType data is given, an @font-face rule
 * embeds it under the given family name, or "MyFont" if none is given, and the body uses that
 * family.
 */
using CommonMark;

namespace VALLATIA.Portable
{
	public static class Markdown
	{
		public static string ToHtml(string markdown, string fontFamily = null, string fontData64 = null)
		{
			var content = CommonMarkConverter.Convert(markdown, null);
			string fontFace = null;

			if(!string.IsNullOrWhiteSpace(fontData64))
			{
				fontFamily = fontFamily ?? "MyFont";

				fontFace = "@font-face {" +
					$"font-family: \"{fontFamily}\"; " +
					"src: url(data:font/truetype;charset=utf-8;base64,\"" + fontData64 + "\") format('truetype'); " +
					"font-style: normal; " +
				"}";
			}

			// A family name given without font data still sets the body's font-family, but no
			// @font-face rule is added.
			var ff = fontFamily == null ? "" : $"font-family: \"{fontFamily}\"";

			// Braces are doubled because this is an interpolated verbatim string; a null fontFace
			// interpolates as nothing.
			return $@"<!DOCTYPE html>
<html>
    <head>
        <meta charset=""utf-8"" />
        <meta name=""viewport"" content=""width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=0"">
        <style>
            h1{{font-size: 0.9rem}}
            h2{{font-size: 0.9rem}}
            h3{{font-size: 0.9rem}}
            body{{
                font-size: 0.9rem;
                background-color: rgb(229,229,229);
                {ff}
            }}
            {fontFace}
        </style>
    </head>
    <body>
    {content}
    </body>
</html>";
	}
}
}
