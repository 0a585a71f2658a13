/*
 * ValidatedNumberView mirrors a numeric member of a source object. A value that passes the
 * validation callback is written to the member; a failing one stays in the view with a red border
 * and the error text. A change notification from the source replaces the view's number and clears
 * the error.
 */
using IAStorViewModel.ControlViewModels;
using System.ComponentModel;
using Xunit;

namespace IAStorViewModel.Tests
{
    public class ValidatedNumberViewTests
    {
        /// <summary>
        /// Raises PropertyChanged so the view can follow changes made in the source.
        /// </summary>
        private class Source : INotifyPropertyChanged
        {
            private double mSize = 50;
            public double Size
            {
                get { return mSize; }
                set { mSize = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Size")); }
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// A plain int field with no notification, used to show how a field is written.
        /// </summary>
        private class IntSource
        {
            public int Count = 5;
        }

        /// <summary>
        /// Valid from 1 to 100 inclusive, and null is rejected: 80 passes, 120 fails.
        /// </summary>
        private static void Percent(double? value, ValidateResult result)
        {
            if (value == null || value < 1 || value > 100)
                result.SetError("out of range");
        }

        [Fact]
        public void ValidNumberReachesSourceAndInvalidOneStaysInView()
        {
            var source = new Source();
            var view = new ValidatedNumberView(source, "Size", Percent);
            Assert.Equal(50, view.Number);

            view.Number = 80;
            Assert.Equal(80, source.Size);
            Assert.Equal("TransparentBrush", view.BorderBrush);

            view.Number = 120;
            Assert.Equal(80, source.Size);
            Assert.True(view.IsInvalid);
            Assert.Equal("RedBrush", view.BorderBrush);
            Assert.Equal("out of range", view.ErrorText);

            // The source's new value replaces the rejected 120 in the view and clears the error.
            source.Size = 30;
            Assert.Equal(30, view.Number);
            Assert.True(view.IsValid);

            // an int member takes the number as an int
            var count = new IntSource();
            new ValidatedNumberView(count, "Count", Percent).Number = 7;
            Assert.Equal(7, count.Count);
        }
    }
}
