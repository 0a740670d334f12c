// Stand-in for the host application: envelopes (IEnvelopeContext) and video motion keyframes
// (IVideoMotionContext) of tracks and events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaVel.Vegas
{
	public interface IEnvelopeContext
	{
		void IsEqual(IEnvelopeContext other, ref bool equal);
		void GetCount(ref int count);
		void GetEnvelopeID(int index, ref int type);
		void GetIndex(int type, ref int index);
		void Add(int type, ref int index);
		void Remove(int type);
		void GetAutomationName(int type, ref string name);
		void GetMin(int type, ref double min);
		void GetMax(int type, ref double max);
		void GetMid(int type, ref double mid);
		void GetValueAt(int type, long position, ref double value);
		void GetPointCount(int type, ref int count);
		void AddPoint(int type, long x, double y, int curve, ref int pointID);
		void RemovePoint(int type, int pointID);
		void ContainsPoint(int type, long x, ref int pointID);
		void GetPointX(int type, int pointID, ref long x);
		void SetPointX(int type, ref int pointID, long x);
		void GetPointY(int type, int pointID, ref double y);
		void SetPointY(int type, int pointID, double y);
		void GetPointCurve(int type, int pointID, ref int curve);
		void SetPointCurve(int type, int pointID, int curve);
	}

	public interface IVideoMotionContext
	{
		void GetUniqueID(ref long uniqueID, ref uint ownerID);
		void GetFlags(ref uint flags);
		void SetScaleToFit(bool scaleToFit);
		void GetKeyframeCount(int listType, ref int count);
		void AddKeyframe(int listType, long position, ref int keyframeID);
		void RemoveKeyframe(int listType, int keyframeID);
		void GetKeyframePosition(int listType, int keyframeID, ref long position);
		void SetKeyframePosition(int listType, int keyframeID, long position, ref int newKeyframeID);
		void GetKeyframeTension(int listType, int keyframeID, ref float tension);
		void SetKeyframeTension(int listType, int keyframeID, float tension);
		void GetKeyframeType(int listType, int keyframeID, ref int type);
		void SetKeyframeType(int listType, int keyframeID, int type);
		void GetKeyframeVertex(int listType, int keyframeID, int vertex, ref float x, ref float y);
		void SetKeyframeVertex(int listType, int keyframeID, int vertex, float x, float y);
		void GetKeyframeBounds(int listType, int keyframeID, ref float topLeftX, ref float topLeftY, ref float topRightX, ref float topRightY,
			ref float bottomRightX, ref float bottomRightY, ref float bottomLeftX, ref float bottomLeftY);
		void SetKeyframeBounds(int listType, int keyframeID, float topLeftX, float topLeftY, float topRightX, float topRightY,
			float bottomRightX, float bottomRightY, float bottomLeftX, float bottomLeftY, ref int result);
		void GetKeyframeAngle(int listType, int keyframeID, ref double angle);
		void SetKeyframeAngle(int listType, int keyframeID, double angle);
		void TranslateKeyframe(int listType, int keyframeID, float x, float y);
		void ScaleKeyframe(int listType, int keyframeID, float x, float y);
		void RotateKeyframe(int listType, int keyframeID, double angle);
	}

	/// <summary>
	/// The envelopes of one track or event; point IDs are indexes in time order.
	/// </summary>
	internal class EnvelopeContext : IEnvelopeContext
	{
		const int DEFAULT_CURVE = 1; // CurveType.Linear
		List<EnvelopeData> myEnvelopes;

		internal EnvelopeContext(List<EnvelopeData> envelopes) { myEnvelopes = envelopes; }

		EnvelopeData Envelope(int type)
		{
			EnvelopeData envelope = myEnvelopes.Find(e => e.Type == type);
			if (null == envelope)
				throw new ArgumentException("no envelope of that type");
			return envelope;
		}

		List<EnvelopePointData> Points(int type) { return Envelope(type).Points; }

		/// <summary>
		/// Minimum, maximum and neutral value of an EnvelopeType, or null for an unknown type.
		/// </summary>
		static double[] Range(int type)
		{
			if (type >= 301 && type <= 400) return new[] { 0.0, 1.0, 0.5 };
			if (type >= 3 && type <= 28) return new[] { 0.0, 4.0, 1.0 };
			switch (type)
			{
				case 0: return new[] { 0.0, 4.0, 1.0 };    // Volume
				case 1: return new[] { -1.0, 1.0, 0.0 };   // Pan
				case 29: return new[] { 0.0, 1.0, 1.0 };   // Composite
				case 30: return new[] { -1.0, 1.0, 0.0 };  // FadeToColor
				case 32: return new[] { 0.0, 1.0, 0.0 };   // MotionBlurLength
				case 33: return new[] { 0.0, 8.0, 0.0 };   // VideoSupersampling
				case 201: return new[] { 0.0, 1.0, 1.0 };  // Fade
				case 202: return new[] { -1.0, 3.0, 1.0 }; // Velocity
				default: return null;
			}
		}

		public void IsEqual(IEnvelopeContext other, ref bool equal)
		{
			EnvelopeContext context = other as EnvelopeContext;
			equal = null != context && context.myEnvelopes == myEnvelopes;
		}

		public void GetCount(ref int count) { count = myEnvelopes.Count; }
		public void GetEnvelopeID(int index, ref int type) { type = myEnvelopes[index].Type; }
		public void GetIndex(int type, ref int index) { index = myEnvelopes.FindIndex(e => e.Type == type); }

		/// <summary>
		/// Reports the type back as the index; a new envelope has point 0 at time 0 at its neutral
		/// value.
		/// </summary>
		public void Add(int type, ref int index)
		{
			if (null == Range(type) || myEnvelopes.Exists(e => e.Type == type))
				return;
			EnvelopeData envelope = new EnvelopeData { Type = type };
			envelope.Points.Add(new EnvelopePointData { Y = Range(type)[2], Curve = DEFAULT_CURVE });
			myEnvelopes.Add(envelope);
			index = type;
		}

		public void Remove(int type) { myEnvelopes.Remove(Envelope(type)); }
		public void GetAutomationName(int type, ref string name) { name = "Automation " + (type - 300); }
		public void GetMin(int type, ref double min) { min = Range(type)[0]; }
		public void GetMax(int type, ref double max) { max = Range(type)[1]; }
		public void GetMid(int type, ref double mid) { mid = Range(type)[2]; }

		/// <summary>
		/// Interpolates between the points around the position by the first point's curve.
		/// </summary>
		public void GetValueAt(int type, long position, ref double value)
		{
			List<EnvelopePointData> points = Points(type);
			int next = points.FindIndex(p => p.X > position);
			if (0 == next)
				value = points[0].Y;
			else if (next < 0)
				value = points[points.Count - 1].Y;
			else
			{
				EnvelopePointData a = points[next - 1], b = points[next];
				double t = (position - a.X) / (double)(b.X - a.X);
				value = a.Y + (b.Y - a.Y) * Shape(a.Curve, t);
			}
		}

		static double Shape(int curve, double t)
		{
			switch (curve)
			{
				case 0: return 0;                                         // None: hold
				case 2: return 1 - (1 - t) * (1 - t);                     // Fast
				case -2: return t * t;                                    // Slow
				case 4: return t * t * (3 - 2 * t);                       // Smooth
				case -4: return 4 * Math.Pow(t - 0.5, 3) + 0.5;           // Sharp
				default: return t;                                        // Linear
			}
		}

		public void GetPointCount(int type, ref int count) { count = Points(type).Count; }

		int Sort(int type, EnvelopePointData point)
		{
			Envelope(type).Points = Points(type).OrderBy(p => p.X).ToList();
			return Points(type).IndexOf(point);
		}

		public void AddPoint(int type, long x, double y, int curve, ref int pointID)
		{
			if (Points(type).Exists(p => p.X == x))
				return;
			EnvelopePointData point = new EnvelopePointData { X = x, Y = y, Curve = -10 == curve ? DEFAULT_CURVE : curve };
			Points(type).Add(point);
			pointID = Sort(type, point);
		}

		public void RemovePoint(int type, int pointID) { Points(type).RemoveAt(pointID); }
		public void ContainsPoint(int type, long x, ref int pointID) { pointID = Points(type).FindIndex(p => p.X == x); }
		public void GetPointX(int type, int pointID, ref long x) { x = Points(type)[pointID].X; }

		/// <summary>
		/// Gives -1 where another point stands at the time already.
		/// </summary>
		public void SetPointX(int type, ref int pointID, long x)
		{
			EnvelopePointData point = Points(type)[pointID];
			if (Points(type).Exists(p => p != point && p.X == x))
			{
				pointID = -1;
				return;
			}
			point.X = x;
			pointID = Sort(type, point);
		}

		public void GetPointY(int type, int pointID, ref double y) { y = Points(type)[pointID].Y; }
		public void SetPointY(int type, int pointID, double y) { Points(type)[pointID].Y = y; }
		public void GetPointCurve(int type, int pointID, ref int curve) { curve = Points(type)[pointID].Curve; }
		public void SetPointCurve(int type, int pointID, int curve) { Points(type)[pointID].Curve = curve; }
	}

	/// <summary>
	/// The motion keyframes of one video event: each is a frame (center, width, height, angle in
	/// radians); keyframe IDs are indexes in time order; vertex 4 is the center.
	/// </summary>
	internal class VideoMotionContext : IVideoMotionContext
	{
		const uint VMOTION_NO_SCALE_TO_FIT = 0x2;
		EventData myEvent;
		uint myTrackID;

		internal VideoMotionContext(EventData data, uint trackID)
		{
			myEvent = data;
			myTrackID = trackID;
		}

		internal static MotionKeyframeData Frame(long position, VideoPropertiesData video)
		{
			return new MotionKeyframeData { Position = position, CenterX = video.Width / 2.0, CenterY = video.Height / 2.0, Width = video.Width, Height = video.Height };
		}

		List<MotionKeyframeData> Keyframes { get { return myEvent.Motion; } }

		public void GetUniqueID(ref long uniqueID, ref uint ownerID) { uniqueID = myEvent.ID; ownerID = myTrackID; }
		public void GetFlags(ref uint flags) { flags = myEvent.MotionFlags; }
		public void SetScaleToFit(bool scaleToFit) { myEvent.MotionFlags = scaleToFit ? myEvent.MotionFlags & ~VMOTION_NO_SCALE_TO_FIT : myEvent.MotionFlags | VMOTION_NO_SCALE_TO_FIT; }
		public void GetKeyframeCount(int listType, ref int count) { count = Keyframes.Count; }

		int Sort(MotionKeyframeData keyframe)
		{
			myEvent.Motion = Keyframes.OrderBy(k => k.Position).ToList();
			return Keyframes.IndexOf(keyframe);
		}

		/// <summary>
		/// A new keyframe takes the frame of the keyframe before it.
		/// </summary>
		public void AddKeyframe(int listType, long position, ref int keyframeID)
		{
			MotionKeyframeData before = Keyframes.LastOrDefault(k => k.Position <= position) ?? Keyframes[0];
			MotionKeyframeData keyframe = ProjectData.Clone(before);
			keyframe.Position = position;
			Keyframes.Add(keyframe);
			keyframeID = Sort(keyframe);
		}

		public void RemoveKeyframe(int listType, int keyframeID) { Keyframes.RemoveAt(keyframeID); }
		public void GetKeyframePosition(int listType, int keyframeID, ref long position) { position = Keyframes[keyframeID].Position; }

		public void SetKeyframePosition(int listType, int keyframeID, long position, ref int newKeyframeID)
		{
			Keyframes[keyframeID].Position = position;
			newKeyframeID = Sort(Keyframes[keyframeID]);
		}

		public void GetKeyframeTension(int listType, int keyframeID, ref float tension) { tension = Keyframes[keyframeID].Tension; }
		public void SetKeyframeTension(int listType, int keyframeID, float tension) { Keyframes[keyframeID].Tension = tension; }
		public void GetKeyframeType(int listType, int keyframeID, ref int type) { type = Keyframes[keyframeID].Type; }
		public void SetKeyframeType(int listType, int keyframeID, int type) { Keyframes[keyframeID].Type = type; }

		/// <summary>
		/// Corners 0 to 3 run clockwise from the top left; 4 is the center.
		/// </summary>
		public void GetKeyframeVertex(int listType, int keyframeID, int vertex, ref float x, ref float y)
		{
			MotionKeyframeData k = Keyframes[keyframeID];
			double dx = 4 == vertex ? 0 : (1 == vertex || 2 == vertex ? 0.5 : -0.5) * k.Width;
			double dy = 4 == vertex ? 0 : (2 == vertex || 3 == vertex ? 0.5 : -0.5) * k.Height;
			x = (float)(k.CenterX + dx * Math.Cos(k.Angle) - dy * Math.Sin(k.Angle));
			y = (float)(k.CenterY + dx * Math.Sin(k.Angle) + dy * Math.Cos(k.Angle));
		}

		public void SetKeyframeVertex(int listType, int keyframeID, int vertex, float x, float y)
		{
			if (4 != vertex)
				throw new ArgumentException("only the center can be set");
			Keyframes[keyframeID].CenterX = x;
			Keyframes[keyframeID].CenterY = y;
		}

		public void GetKeyframeBounds(int listType, int keyframeID, ref float topLeftX, ref float topLeftY, ref float topRightX, ref float topRightY,
			ref float bottomRightX, ref float bottomRightY, ref float bottomLeftX, ref float bottomLeftY)
		{
			GetKeyframeVertex(listType, keyframeID, 0, ref topLeftX, ref topLeftY);
			GetKeyframeVertex(listType, keyframeID, 1, ref topRightX, ref topRightY);
			GetKeyframeVertex(listType, keyframeID, 2, ref bottomRightX, ref bottomRightY);
			GetKeyframeVertex(listType, keyframeID, 3, ref bottomLeftX, ref bottomLeftY);
		}

		/// <summary>
		/// Writes 0, or 1 when the four corners make no (possibly rotated) rectangle.
		/// </summary>
		public void SetKeyframeBounds(int listType, int keyframeID, float topLeftX, float topLeftY, float topRightX, float topRightY,
			float bottomRightX, float bottomRightY, float bottomLeftX, float bottomLeftY, ref int result)
		{
			double ux = topRightX - topLeftX, uy = topRightY - topLeftY;
			double vx = bottomLeftX - topLeftX, vy = bottomLeftY - topLeftY;
			double width = Math.Sqrt(ux * ux + uy * uy), height = Math.Sqrt(vx * vx + vy * vy);
			double tolerance = 1e-3 * Math.Max(width, height);
			if (width <= 0 || height <= 0 || Math.Abs(ux * vx + uy * vy) > tolerance * Math.Max(width, height)
				|| Math.Abs(topLeftX + ux + vx - bottomRightX) > tolerance || Math.Abs(topLeftY + uy + vy - bottomRightY) > tolerance)
			{
				result = 1;
				return;
			}
			MotionKeyframeData k = Keyframes[keyframeID];
			k.CenterX = (topLeftX + bottomRightX) / 2.0;
			k.CenterY = (topLeftY + bottomRightY) / 2.0;
			k.Width = width;
			k.Height = height;
			k.Angle = Math.Atan2(uy, ux);
			result = 0;
		}

		public void GetKeyframeAngle(int listType, int keyframeID, ref double angle) { angle = Keyframes[keyframeID].Angle; }
		public void SetKeyframeAngle(int listType, int keyframeID, double angle) { Keyframes[keyframeID].Angle = angle; }
		public void RotateKeyframe(int listType, int keyframeID, double angle) { Keyframes[keyframeID].Angle += angle; }

		public void TranslateKeyframe(int listType, int keyframeID, float x, float y)
		{
			Keyframes[keyframeID].CenterX += x;
			Keyframes[keyframeID].CenterY += y;
		}

		public void ScaleKeyframe(int listType, int keyframeID, float x, float y)
		{
			Keyframes[keyframeID].Width *= x;
			Keyframes[keyframeID].Height *= y;
		}
	}

	public partial class VegasCOMClass
	{
		public void Track_GetEnvelopeContext(uint trackID, ref IEnvelopeContext context) { context = new EnvelopeContext(T(trackID).Envelopes); }
		public void Event_GetEnvelopeContext(uint trackID, long eventID, ref IEnvelopeContext context) { context = new EnvelopeContext(E(trackID, eventID).Envelopes); }
		public void Event_GetVideoMotionContext(uint trackID, long eventID, ref IVideoMotionContext context) { context = new VideoMotionContext(E(trackID, eventID), trackID); }
	}
}
