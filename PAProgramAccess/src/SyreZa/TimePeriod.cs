using System;
using System.Collections.Generic;

namespace SyreZa
{
	public class TimePeriod
	{
		/// <summary>
		/// Construct a time period given its start and end times, B:P-UG-0071
		/// </summary>
		/// <param name="start">start time</param>
		/// <param name="end">end time or DateTime.MaxValue for open-ended</param>
		public TimePeriod(DateTime start, DateTime end)
		{
			Start = start;
			End = end;
		}


		public DateTime Start
		{
			get;
			private set;
		}

		public DateTime End
		{
			get;
			private set;
		}

		public TimeSpan Span
		{
			get {
				// Duration() keeps the length non-negative even when End precedes Start.
				return (End - Start).Duration();
			}
		}

		/// <summary>
		/// Split the time period according to calendar days, B:P-UG-0071.
		/// </summary>
		/// <returns>list of timeperiods</returns>
		public List<TimePeriod> SplitInDays()
		{
			List<TimePeriod> l = new List<TimePeriod>();
		
			// An empty or reversed period yields an empty list rather than a single piece.
			if (Start>=End)
			{
				return l;
			}

			DateTime startn = Start;
			// The first piece runs from Start to the next midnight, so only the first and last
			// pieces can be partial days.
			startn = startn.Date.AddDays(1);
			if (startn>=End)
			{
				l.Add(new TimePeriod(Start, End));
			}
			else
			{
				l.Add(new TimePeriod(Start, startn));
				while (startn.AddDays(1)<End)
				{
					l.Add(new TimePeriod(startn, startn.AddDays(1)));
					startn = startn.AddDays(1);
				}
				l.Add(new TimePeriod(startn, End));
			}

			return l;
		}

		/// <summary>
		/// Split the time period according to calendar weeks, B:P-UG-0071.
		/// </summary>
		/// <returns>list of timeperiods</returns>
		public List<TimePeriod> SplitInWeeks()
		{
			List<TimePeriod> l = new List<TimePeriod>();

			if (Start >= End)
			{
				return l;
			}

			DateTime startn;
			startn = Start;
			startn = startn.Date;
			// The do-while always moves forward at least one day, so a start that falls on a
			// Monday runs to the following Monday. For example, a Wednesday 10:00 start gives a
			// first piece ending at the next Monday 00:00.
			do
			{
				startn = startn.Date.AddDays(1);
			}
			while (startn.DayOfWeek != DayOfWeek.Monday);

			if (startn >= End)
			{
				l.Add(new TimePeriod(Start, End));
			}
			else
			{
				l.Add(new TimePeriod(Start, startn));
				while (startn.AddDays(7) < End)
				{
					l.Add(new TimePeriod(startn, startn.AddDays(7)));
					startn = startn.AddDays(7);
				}
				l.Add(new TimePeriod(startn, End));
			}

			return l;
		}

		/// <summary>
		/// Split the time period according to calendar months, B:P-UG-0071.
		/// </summary>
		/// <returns>list of timeperiods</returns>
		public List<TimePeriod> SplitInMonths()
		{
			List<TimePeriod> l = new List<TimePeriod>();

			if (Start >= End)
			{
				return l;
			}

			DateTime startn;
			// A period within one calendar month is returned whole.
			if (Start.Year == End.Year && Start.Month == End.Month)
			{
				l.Add(new TimePeriod(Start, End));
			}
			else
			{
				// Anchoring on day 1 keeps every AddMonths result on the first of a month,
				// whatever the month lengths.
				startn = new DateTime(Start.Year, Start.Month, 1).AddMonths(1);

				l.Add(new TimePeriod(Start, startn));
				while (startn.AddMonths(1) < End)
				{
					l.Add(new TimePeriod(startn, startn.AddMonths(1)));
					startn = startn.AddMonths(1);
				}
				// A period that ends on the first of the next month has no trailing piece.
				if (startn < End)
				{
					l.Add(new TimePeriod(startn, End));
				}
			}

			return l;
		}
	}
}
