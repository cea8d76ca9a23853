/*
 * Seconds since the Unix epoch in UTC, with the fraction kept.
 */
using System;

public class TimeUtil {
    static public double ToUnixTimeNow() {
        return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;
    }
}
