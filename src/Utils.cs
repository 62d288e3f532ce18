/*
 * Shared static helpers: random rolls, world-to-UI coordinate conversion, number and time
 * formatting for display, reading the expiry time from a JWT, and parsing hex colors.
 */
using Newtonsoft.Json.Linq;
using System;
using TMPro;
using UnityEngine;
using Cursor = UnityEngine.Cursor;
using Object = UnityEngine.Object;

public static class Utils
{
    /// <summary>
    /// This is one shared instance, so RandomNext calls draw successive values from a single
    /// sequence instead of reseeding on every call.
    /// </summary>
    private static System.Random _randomNext = new System.Random();

    public static bool Random(float value)
    {
        // The chance is given in thousandths: Random(250) succeeds when a 0-1 value is under 0.25,
        // so about one call in four.
        return UnityEngine.Random.value < value / 1000;
    }

    /// <summary>
    /// 실행될 때마다 다른 형태의 Random을 보장한다.
    /// </summary>
    /// <param name="min">최소 Value</param>
    /// <param name="max">Max Value는 실제 Value의 포함되지 않는 값이다.</param>
    /// <returns></returns>
    public static int RandomNext(int min, int max)
    {
        return _randomNext.Next(min, max);
    }

    /// <summary>
    /// 월드 좌표 이동이 들어가는 값이다.
    /// </summary>
    /// <param name="worldPos">월드 좌표</param>
    /// <returns></returns>
    public static Vector3 WorldToUIPosition(Vector3 worldPos, Canvas canvas, Camera mainCamera)
    {
        Vector3 screenPos = mainCamera.WorldToScreenPoint(worldPos);
        // An overlay canvas is given a null camera, as Unity expects for that mode; other modes
        // use the canvas's worldCamera. The result is local to the canvas rect.
        RectTransformUtility.ScreenPointToLocalPointInRectangle((canvas.transform as RectTransform),
            screenPos, canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera,
            out Vector2 localPosition);
        return localPosition;
    }

    public static Vector3 WorldToUIPosition(Transform parent, Vector3 worldPos)
    {
        // With a null camera, the world point's x and y are used directly as screen coordinates,
        // so this fits points already in overlay screen space; z in the result is 0.
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(null, worldPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            parent as RectTransform,
            screenPos,
            null,
            out Vector2 localPosition);

        return new Vector3(localPosition.x, localPosition.y);
    }

    public static string ToCommaString(this long number)
    {
        return string.Format("{0:N0}", number);
    }

    public static string ToCommaString(this int number)
    {
        return string.Format("{0:N0}", number);
    }

    public static string ToCommaString(this float number)
    {
        return string.Format("{0:N2}", number);
    }

    public static string ToPercentString(this int rate)
    {
        // The input is in tenths of a percent: 125 gives 12.5.
        return string.Format("{0:F1}", rate * 0.1f);
    }

    public static string ToMsToSecString(this int ms)
    {
        // Zero returns a bare 0; other values show three decimals, e.g. 1500 ms gives 1.500.
        if (ms == 0)
        {
            return "0";
        }

        var sec = ms / 1000f;
        return sec.ToString("0.000");
    }

    public static string ToShortString(this long number)
    {
        // The value is divided by the largest unit it reaches and keeps at most one decimal, e.g.
        // 1,540,000 gives 1.5M; values under 1,000, including negatives, are printed unchanged.
        if (number >= 1_000_000_000)
        {
            return (number / 1_000_000_000f).ToString("0.#") + "B";
        }
        else if (number >= 1_000_000)
        {
            return (number / 1_000_000f).ToString("0.#") + "M";
        }
        else if (number >= 1_000)
        {
            return (number / 1_000f).ToString("0.#") + "K";
        }
        else
        {
            return number.ToString();
        }
    }

    public static string ToShortString(this int number)
    {
        if (number >= 1_000_000_000)
        {
            return (number / 1_000_000_000f).ToString("0.#") + "B";
        }
        else if (number >= 1_000_000)
        {
            return (number / 1_000_000f).ToString("0.#") + "M";
        }
        else if (number >= 1_000)
        {
            return (number / 1_000f).ToString("0.#") + "K";
        }
        else
        {
            return number.ToString();
        }
    }

    public static string FormatRemainTime(this TimeSpan time)
    {
        // Shows the largest nonzero unit together with the next smaller one, e.g. 1 day 3 hours
        // shows days and hours and drops minutes; under a minute only seconds remain.
        if (time.Days > 0)
        {
            return $"{time.Days}일 {time.Hours}시간";
        }

        if (time.Hours > 0)
        {
            return $"{time.Hours}시간 {time.Minutes}분";
        }

        if (time.Minutes > 0)
        {
            return $"{time.Minutes}분 {time.Seconds}초";
        }

        return $"{time.Seconds}초";
    }


    /// <summary>
    /// ⭐ JWT payload에서 만료 시각(exp) 추출
    /// </summary>
    public static DateTime GetExpireTimeUtc(string jwt)
    {
        var parts = jwt.Split('.');
        if (parts.Length != 3)
            throw new ArgumentException("Invalid JWT");

        // Base64URL → Base64
        string payload = parts[1];
        payload = payload.Replace('-', '+').Replace('_', '/');

        // Base64URL omits padding: a length remainder of 2 needs two '=' and a remainder of 3
        // needs one, while a remainder of 1 cannot be decoded and FromBase64String throws.
        switch (payload.Length % 4)
        {
            case 2:
                payload += "==";
                break;
            case 3:
                payload += "=";
                break;
        }

        byte[] data = Convert.FromBase64String(payload);
        string json = System.Text.Encoding.UTF8.GetString(data);
        var obj = JObject.Parse(json);

        long expSeconds = obj.Value<long>("exp"); // UNIX seconds
        return DateTimeOffset.FromUnixTimeSeconds(expSeconds).UtcDateTime;
    }

    /// <summary>
    /// ⭐ JWT가 만료됐는지 여부
    /// </summary>
    public static bool IsExpiredJwt(string jwt, int bufferSeconds = 0)
    {
        DateTime exp = GetExpireTimeUtc(jwt);
        // The buffer makes the token count as expired early: with 30 seconds, it is treated as
        // expired from 30 seconds before exp.
        return DateTime.UtcNow >= exp.AddSeconds(-bufferSeconds);
    }


    public static string GetMoneyString(int val)
    {
        // Uses group separators with no decimals, e.g. 1234567 gives 1,234,567 and 0 gives 0.
        return val.ToString("#,0");
    }
    public static string GetMoneyString(long val)
    {
        return string.Format("{0:#,0}", val);
    }

    public static Color HexToColor(string hex)
    {
        Color convertedColor;
        ColorUtility.TryParseHtmlString(hex, out convertedColor);
        return convertedColor;
    }
}
