/*
 * Converts preanalytic tubes between PreanalyticTube and the OrderTubeEntity rows stored per
 * order. Toward the entity, the order id comes from the caller rather than from the tube. Toward
 * the model, OrderId is not copied. Single-item methods return null for null input. The list
 * methods return a new list, which is empty for null or empty input, and they skip any null items.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.Mappers
{
    public static class OrderTubesMapper
    {
        public static OrderTubeEntity ToEntity(this PreanalyticTube tube, string orderId)
        {
            if (tube == null)
            {
                return null;
            }

            return new OrderTubeEntity
            {
                Id = tube.Id,
                OrderId = orderId,
                ExtId = tube.ExtId,
                Color = tube.Color,
                Name = tube.Name,
                Quantity = tube.Quantity
            };
        }

        public static List<OrderTubeEntity> ToEntities(this IEnumerable<PreanalyticTube> tubes, string orderId)
        {
            var entities = new List<OrderTubeEntity>();

            if (tubes is null || !tubes.Any())
            {
                return entities;
            }

            // Every tube in one call gets the same orderId; for example, three tubes for order X
            // give three rows with OrderId X.
            entities.AddRange(tubes.Select(x => x.ToEntity(orderId)).Where(x => x != null));

            return entities;
        }

        /// <summary>
        /// Copies Id, ExtId, Color, Name and Quantity back into a new PreanalyticTube; the row's
        /// OrderId is left behind.
        /// </summary>
        public static PreanalyticTube ToModel(this OrderTubeEntity tube)
        {
            if (tube == null)
            {
                return null;
            }

            return new PreanalyticTube
            {
                Id = tube.Id,
                ExtId = tube.ExtId,
                Color = tube.Color,
                Name = tube.Name,
                Quantity = tube.Quantity
            };
        }

        public static List<PreanalyticTube> ToModels(this IEnumerable<OrderTubeEntity> tubes)
        {
            var models = new List<PreanalyticTube>();

            if (tubes is null || !tubes.Any())
            {
                return models;
            }

            // Null entities map to null, and the filter drops them, so the result holds only
            // converted tubes.
            models.AddRange(tubes.Select(x => x.ToModel()).Where(x => x != null));

            return models;
        }
    }
}
