using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// A multi value converter which can be used as a multi-trigger replacement :(. Supports AND, OR, NOT and EOR evaluations.
    /// Can be used to convert multiple boolean values to a bool or a <see cref="Visibility"/> value.
    /// </summary>
    /// <remarks>
    /// Provide a <see cref="bool"/> or <see cref="Visibility"/> TargetType as continue with evaluations (no Object type support!).
    /// </remarks>
    [ValueConversion(typeof(bool[]), typeof(bool))]
    [ValueConversion(typeof(bool[]), typeof(Visibility))]
    [MarkupExtensionReturnType(typeof(IMultiValueConverter))]
    public class LogicalMultiConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        private static readonly LogicalMultiConverter Converter = new LogicalMultiConverter();


        /// <summary>
        /// Needs two or more values. The parameter names the operation, case-insensitive: AND, OR,
        /// XOR/EOR, NOR, NOT.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any unresolved input makes the whole result unresolved instead of evaluating only
            // part of the inputs.
            if (values.Contains(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            // Nullable targets are served like their plain types.
            if ((targetType != typeof(bool)) && (targetType != typeof(bool?)) && (targetType != typeof(Visibility)) && (targetType != typeof(Visibility?)))
            {
                throw new ArgumentException("bool or Visibility as target type required");
            }

            // ReSharper disable once PossibleNullReferenceException
            if (values.Length < 2)
            {
                throw new InvalidOperationException("Two  or more input values are required");
            }
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), "Logical operation as string parameter is required (AND, OR, EOR/XOR, NOR, NOT)");
            }

            string op = parameter.ToString();
            bool or = op.Equals("OR", StringComparison.InvariantCultureIgnoreCase);
            bool and = op.Equals("AND", StringComparison.InvariantCultureIgnoreCase);
            bool eor = op.Equals("EOR", StringComparison.InvariantCultureIgnoreCase) || op.Equals("XOR", StringComparison.InvariantCultureIgnoreCase);
            bool nor = op.Equals("NOR", StringComparison.InvariantCultureIgnoreCase);
            bool not = op.Equals("NOT", StringComparison.InvariantCultureIgnoreCase);

            if (!or && !and && !eor && !nor && !not)
            {
                throw new NotSupportedException("Provide AND, OR, NOT, EOR/XOR or NOR as ConverterParameter");
            }

            bool eval = false;
            if (not)
            {
                if (values.Length != 2)
                {
                    throw new InvalidOperationException("NOT requires exactly two input values");
                }
                // NOT means "the two values differ", compared by value.
                eval = !Equals(values[0], values[1]);
            }
            else // and, or, eor...
            {
                foreach (var value in values)
                {
                    if (value != DependencyProperty.UnsetValue)
                    {
                        if (value is bool)
                        {
                            bool boolVal = (bool) value;
                            if (and)
                            {
                                // AND takes the last value seen and stops at the first false, so
                                // it returns true only when every value is true.
                                eval = boolVal; // Set it explicitly
                                if (!eval)
                                {
                                    break; // no further evaluation needed
                                }
                            }
                            else if (or)
                            {
                                // OR stops at the first true; if none is found it ends with the
                                // last value, which is false.
                                eval = boolVal;
                                if (eval)
                                {
                                    break; // no further evaluation needed
                                }
                            }
                            else if (nor)
                            {
                                // NOR gives true only when every value is false.
                                eval = !boolVal;
                                if (!eval)
                                {
                                    break; // no further evaluation needed
                                }
                            }
                            else // eor evaluation
                            {
                                // XOR here means "exactly one true": a second true gives false at
                                // once, and zero trues stays false. For example, (true, false,
                                // true) gives false.
                                if (boolVal)
                                {
                                    if (eval)
                                    {
                                        eval = false; // Not equal and not false - return false
                                        break;
                                    }
                                    eval = true;
                                }
                            }
                        }
                        else
                        {
                            // Any non-bool input throws, even after an earlier value has already
                            // settled the result.
                            throw new InvalidOperationException("Boolean values are required");
                        }
                    }
                }
            }

            // return eval for bool targetType
            if (targetType == typeof(bool) || targetType == typeof(bool?))
            {
                return eval;
            }

            // return Visibility for Visibility targetType
            if (targetType == typeof(Visibility) || targetType == typeof(Visibility?))
            {
                return eval ? Visibility.Visible : Visibility.Collapsed;
            }

            throw new NotSupportedException("TargetType " + targetType.Name + " not supported");
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;
    }
}
