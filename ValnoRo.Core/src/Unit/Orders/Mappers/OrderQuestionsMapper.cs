/*
 * Maps preanalytic questions between their JSON model and stored OrderQuestionEntity rows, in both
 * directions. The model carries no order id, so on the way to entities the caller supplies one and
 * every produced row gets that same id; on the way back the order id is dropped. The list methods
 * never return null: null or empty input gives an empty list, and null items are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.Mappers
{
    public static class OrderQuestionsMapper
    {
        /// <summary>
        /// orderId is stored exactly as given, with no check for null or empty.
        /// </summary>
        public static OrderQuestionEntity ToEntity(this PreanalyticQuestion question, string orderId)
        {
            if (question == null)
                return null;

            return new OrderQuestionEntity
            {
                Id = question.Id,
                OrderId = orderId,
                Answer = question.Answer,
                Question = question.Question,
                ExtId = question.ExtId,
                InfoOnly = question.InfoOnly
            };
        }

        public static List<OrderQuestionEntity> ToEntities(this IEnumerable<PreanalyticQuestion> questions,
            string orderId)
        {
            if (questions == null || !questions.Any())
                return new List<OrderQuestionEntity>();

            return questions.Select(x => x.ToEntity(orderId)).Where(x => x != null).ToList();
        }

        /// <summary>
        /// Copies every field except OrderId, so a round trip back through ToEntity needs the order
        /// id passed in again.
        /// </summary>
        public static PreanalyticQuestion ToModel(this OrderQuestionEntity question)
        {
            if (question == null)
                return null;

            return new PreanalyticQuestion
            {
                Id = question.Id,
                Answer = question.Answer,
                Question = question.Question,
                ExtId = question.ExtId,
                InfoOnly = question.InfoOnly
            };
        }

        public static List<PreanalyticQuestion> ToModels(this IEnumerable<OrderQuestionEntity> questions)
        {
            List<PreanalyticQuestion> result = new List<PreanalyticQuestion>();
            if (questions == null || !questions.Any())
                return result;

            result.AddRange(questions.Select(x => x.ToModel()).Where(x => x != null));
            return result;
        }
    }
}
