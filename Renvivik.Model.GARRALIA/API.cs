using System.Collections.Generic;

namespace Renvivik.Model.GARRALIA
{
	public class APIModel<T>
	{
		/// <summary>
		/// Which of Value or Values is filled depends on the endpoint; callers check Status first.
		/// </summary>
		public APIModel(int status, T value, List<T> values) => (Status, Value, Values) = (status, value, values);

		public int Status { get; private set; }
		public T Value { get; private set; }
		public List<T> Values { get; private set; }
	}

	public class ErrorWithSource<T>
	{
		public ErrorWithSource(T error) => Error = error;

		public T Error { get; private set; }
	}
}
