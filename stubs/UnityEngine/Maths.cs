// Stand-in for the game engine's maths types (not the engine): vectors, quaternions, colours,
// bounds, layer masks and Random. See README.md.
using System;

namespace UnityEngine {
  /// <summary>
  /// Plain value types for vectors, rotations, colours, bounds and layer masks, with Mathf and
  /// Random as static helpers over System.Math and System.Random; Quaternion builds Euler rotations
  /// in Z, X, Y order and rotates a vector as q v q⁻¹.
  /// </summary>
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public float magnitude => (float) Math.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public override string ToString() => $"({x:F2}, {y:F2})";
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float) Math.Sqrt(sqrMagnitude);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
      var d = target - current;
      var m = d.magnitude;
      return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
    }

    /// <summary>
    /// A critically damped spring of angular frequency w = 2 / smoothTime, solved exactly over deltaTime:
    /// an offset d with velocity v becomes (d + (v + w d) t) e^(-wt), its velocity (v - w (v + w d) t) e^(-wt).
    /// The offset it pulls in is capped at maxSpeed * smoothTime, and it never passes the target.
    /// </summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
      smoothTime = Math.Max(0.0001f, smoothTime);
      var w = 2 / smoothTime;
      var offset = current - target;
      var cap = maxSpeed * smoothTime;
      if (offset.magnitude > cap) offset = offset / offset.magnitude * cap;
      // Unity approximates this exponential with a short polynomial, so results here can differ
      // slightly from Unity's; Unity also defaults deltaTime to Time.deltaTime, which this stub
      // requires.
      var decay = (float) Math.Exp(-w * deltaTime);
      var pull = (currentVelocity + offset * w) * deltaTime;
      var next = current - offset + (offset + pull) * decay;
      currentVelocity = (currentVelocity - pull * w) * decay;
      // Past the target when the new offset points the other way from the old one.
      if (Dot(next - target, current - target) < 0) {
        currentVelocity = zero;
        return target;
      }
      return next;
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
      return new Vector3(r.x, r.y, r.z);
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    static Quaternion axis(float deg, int i) {
      var h = deg * Mathf.Deg2Rad / 2;
      var s = (float) Math.Sin(h);
      return new Quaternion(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0, (float) Math.Cos(h));
    }

    /// <summary>Z, then X, then Y, as the engine does.</summary>
    public static Quaternion Euler(Vector3 e) => axis(e.y, 1) * axis(e.x, 0) * axis(e.z, 2);

    public Vector3 eulerAngles {
      get {
        var m12 = 2 * (y * z - w * x);
        var ex = Math.Asin(Math.Max(-1, Math.Min(1, -m12)));
        var ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
        var ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
        if (Math.Abs(m12) > 0.9999f) { // gimbal lock: all of the turn about y
          ey = Math.Atan2(-m12 * 2 * (x * y - w * z), 1 - 2 * (y * y + z * z));
          ez = 0;
        }
        float deg(double r) => (float) ((r * Mathf.Rad2Deg + 360) % 360);
        return new Vector3(deg(ex), deg(ey), deg(ez));
      }
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  public struct Bounds {
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    public Vector3 min => center - size / 2;
    public Vector3 max => center + size / 2;
  }

  public struct LayerMask {
    public int value;
    public static implicit operator int(LayerMask m) => m.value;
    public static implicit operator LayerMask(int v) => new LayerMask { value = v };
  }

  public static class Mathf {
    public const float Deg2Rad = (float) (Math.PI / 180), Rad2Deg = (float) (180 / Math.PI);
    public static int CeilToInt(float f) => (int) Math.Ceiling(f);
    public static float Floor(float f) => (float) Math.Floor(f);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Cos(float f) => (float) Math.Cos(f);
    public static float Sin(float f) => (float) Math.Sin(f);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
  }

  public static class Random {
    static readonly System.Random rng = new System.Random();
    /// <summary>Both ends included.</summary>
    public static float Range(float min, float max) => min + (max - min) * (float) rng.NextDouble();
    /// <summary>max excluded; min when the two are equal.</summary>
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
  }
}
